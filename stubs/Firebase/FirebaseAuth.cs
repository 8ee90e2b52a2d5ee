// Stand-in for Firebase Authentication (Firebase.Auth): signing in with a Play Games credential
// signs the local player in. The credential's server auth code (from the Play Games stand-in,
// "authcode-<player id>") names the player; an empty code fails.
using System;
using System.Threading.Tasks;

namespace Firebase.Auth
{
	public class FirebaseAuth
	{
		static readonly FirebaseAuth defaultInstance = new FirebaseAuth();

		public static FirebaseAuth DefaultInstance
		{
			get { return defaultInstance; }
		}

		public FirebaseUser CurrentUser { get; private set; }

		public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
		{
			if (credential == null || string.IsNullOrEmpty(credential.AuthCode))
				return Task.FromException<FirebaseUser>(new ArgumentException("invalid credential"));
			string playerId = credential.AuthCode.StartsWith("authcode-") ? credential.AuthCode.Substring("authcode-".Length) : credential.AuthCode;
			CurrentUser = new FirebaseUser(playerId, playerId);
			return Task.FromResult(CurrentUser);
		}
	}

	public class FirebaseUser
	{
		public FirebaseUser(string userId, string displayName)
		{
			UserId = userId;
			DisplayName = displayName;
		}

		public string UserId { get; private set; }
		public string DisplayName { get; private set; }
	}

	public class Credential
	{
		internal Credential(string authCode)
		{
			AuthCode = authCode;
		}

		internal string AuthCode { get; private set; }
	}

	public static class PlayGamesAuthProvider
	{
		public static Credential GetCredential(string serverAuthCode)
		{
			return new Credential(serverAuthCode);
		}
	}
}
