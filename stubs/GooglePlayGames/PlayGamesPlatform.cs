// Stand-in for Google Play Games' PlayGamesPlatform (GooglePlayGames): a local player signs in.
// The player's id is a setting: environment variable GAME_PLAYER_ID (default "player1"). After
// sign-in the id token is a JWT (header.payload.signature, base64url, HS256 with a key made for
// this run) whose payload `sub` is that id; the e-mail and the server auth code are made from it.
// Achievement progress is kept in memory; the achievements UI shows nothing.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static bool DebugLogEnabled;

		static PlayGamesClientConfiguration configuration = PlayGamesClientConfiguration.DefaultConfiguration;
		static PlayGamesPlatform instance;
		static readonly byte[] signingKey = RandomNumberGenerator.GetBytes(32);

		readonly PlayGamesLocalUser user;
		readonly Dictionary<string, double> progress = new Dictionary<string, double>();
		string idToken;

		PlayGamesPlatform()
		{
			user = new PlayGamesLocalUser(this);
		}

		public static string PlayerIdSetting
		{
			get
			{
				string id = Environment.GetEnvironmentVariable("GAME_PLAYER_ID");
				return string.IsNullOrEmpty(id) ? "player1" : id;
			}
		}

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null)
					instance = new PlayGamesPlatform();
				return instance;
			}
		}

		public static void InitializeInstance(PlayGamesClientConfiguration config)
		{
			configuration = config;
		}

		public static PlayGamesPlatform Activate()
		{
			return Instance;
		}

		public UnityEngine.SocialPlatforms.ILocalUser localUser
		{
			get { return user; }
		}

		/// <summary>
		/// Always succeeds in this stub, taking the player id from PlayerIdSetting with no account
		/// prompt, unlike Google Play Games, where sign-in can fail or be cancelled.
		/// </summary>
		internal void SignIn(Action<bool> callback)
		{
			user.SetSignedIn(PlayerIdSetting);
			idToken = configuration.IsRequestingIdToken ? MakeIdToken(user.id) : null;
			if (DebugLogEnabled)
				Console.WriteLine("[Play Games] signed in: " + user.id);
			if (callback != null)
				callback(true);
		}

		public void SignOut()
		{
			user.SetSignedOut();
			idToken = null;
		}

		public string GetIdToken()
		{
			return user.authenticated ? idToken : null;
		}

		public string GetUserEmail()
		{
			return user.authenticated && configuration.IsRequestingEmail ? user.id + "@localhost" : null;
		}

		public string GetServerAuthCode()
		{
			return user.authenticated && configuration.IsRequestingAuthCode ? "authcode-" + user.id : null;
		}

		/// <summary>
		/// Progress stays in memory in this stub, unlike Google Play Games, which sends it to its
		/// service.
		/// </summary>
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = user.authenticated;
			if (ok)
			{
				double old;
				if (!this.progress.TryGetValue(achievementID, out old) || progress > old)
					this.progress[achievementID] = progress;
			}
			if (callback != null)
				callback(ok);
		}

		public double GetProgress(string achievementID)
		{
			double value;
			return progress.TryGetValue(achievementID, out value) ? value : 0;
		}

		/// <summary>
		/// Opens no screen in this stub and only reports Valid or NotAuthorized to the callback.
		/// </summary>
		public void ShowAchievementsUI(Action<UIStatus> callback)
		{
			if (callback != null)
				callback(user.authenticated ? UIStatus.Valid : UIStatus.NotAuthorized);
		}

		static string MakeIdToken(string playerId)
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			string header = Base64Url(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
			string payload = Base64Url(Encoding.UTF8.GetBytes(Prime31.Json.encode(new Dictionary<string, object>
			{
				{ "iss", "local" },
				{ "sub", playerId },
				{ "iat", now },
				{ "exp", now + 3600 },
			})));
			byte[] signature;
			using (HMACSHA256 hmac = new HMACSHA256(signingKey))
				signature = hmac.ComputeHash(Encoding.ASCII.GetBytes(header + "." + payload));
			return header + "." + payload + "." + Base64Url(signature);
		}

		static string Base64Url(byte[] data)
		{
			return Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
		}
	}
}
