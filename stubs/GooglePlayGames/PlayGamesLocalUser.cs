// Stand-in for Google Play Games' local user (what PlayGamesPlatform.localUser gives, a Unity
// ILocalUser): the local player, signed in through Authenticate. It has no picture.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesLocalUser : ILocalUser
	{
		readonly PlayGamesPlatform platform;

		internal PlayGamesLocalUser(PlayGamesPlatform platform)
		{
			this.platform = platform;
		}

		public bool authenticated { get; private set; }
		public string id { get; private set; }
		public string userName { get; private set; }
		public Texture2D image { get { return null; } }

		public void Authenticate(Action<bool> callback)
		{
			platform.SignIn(callback);
		}

		internal void SetSignedIn(string playerId)
		{
			id = playerId;
			userName = playerId;
			authenticated = true;
		}

		internal void SetSignedOut()
		{
			authenticated = false;
		}
	}
}
