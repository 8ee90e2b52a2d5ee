// Stand-in for Unity's ILocalUser (UnityEngine.SocialPlatforms): the signed-in player of a social
// platform, which the platform's stand-in implements.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		Texture2D image { get; }
		void Authenticate(Action<bool> callback);
	}
}
