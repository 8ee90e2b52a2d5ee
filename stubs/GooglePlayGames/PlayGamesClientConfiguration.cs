// Stand-in for Google Play Games' client configuration (GooglePlayGames.BasicApi): which of
// saved games, e-mail, server auth code and id token the sign-in asks for.
namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

		public bool EnableSavedGames { get; private set; }
		public bool IsRequestingEmail { get; private set; }
		public bool IsRequestingAuthCode { get; private set; }
		public bool IsForcingRefresh { get; private set; }
		public bool IsRequestingIdToken { get; private set; }

		public class Builder
		{
			bool savedGames, email, authCode, forceRefresh, idToken;

			public Builder EnableSavedGames() { savedGames = true; return this; }
			public Builder RequestEmail() { email = true; return this; }
			public Builder RequestServerAuthCode(bool forceRefresh) { authCode = true; this.forceRefresh = forceRefresh; return this; }
			public Builder RequestIdToken() { idToken = true; return this; }

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration
				{
					EnableSavedGames = savedGames,
					IsRequestingEmail = email,
					IsRequestingAuthCode = authCode,
					IsForcingRefresh = forceRefresh,
					IsRequestingIdToken = idToken,
				};
			}
		}
	}

	// The outcome of a Play Games UI.
	public enum UIStatus
	{
		Valid,
		NotAuthorized,
	}
}
