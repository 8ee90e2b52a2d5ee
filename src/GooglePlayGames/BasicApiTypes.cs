/*
 * Shared delegates, enums and interfaces for the Google Play Games layer: data source, popup
 * gravity, leaderboard and video settings, events, nearby listeners and the native client factory.
 * Request methods return void and report later through an Action callback whose first argument is
 * a status. The listener interfaces instead receive pushed events.
 */
namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress, System.Action<bool> callback);
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        /// <summary>
        /// ReadCacheOrNetwork is 0, so a default DataSource allows cached data.
        /// </summary>
        ReadCacheOrNetwork = 0,
        ReadNetworkOnly = 1,
    }

    public enum Gravity
    {
        /// <summary>
        /// Values equal Android's Gravity constants, which are bit fields: LEFT (3) already
        /// contains the CENTER_HORIZONTAL bit (1), and TOP | CENTER_HORIZONTAL gives 49.
        /// </summary>
        TOP = 48,
        BOTTOM = 80,
        LEFT = 3,
        RIGHT = 5,
        CENTER_HORIZONTAL = 1,
    }

    public delegate void InvitationReceivedDelegate(GooglePlayGames.BasicApi.Multiplayer.Invitation invitation, bool shouldAutoAccept);

    /// <summary>
    /// This enum and the two leaderboard enums below start at 1, so a zero value names no member.
    /// </summary>
    public enum LeaderboardCollection
    {
        Public = 1,
        Social = 2,
    }

    public enum LeaderboardStart
    {
        TopScores = 1,
        PlayerCentered = 2,
    }

    public enum LeaderboardTimeSpan
    {
        Daily = 1,
        Weekly = 2,
        AllTime = 3,
    }

    public enum VideoCaptureMode
    {
        /// <summary>
        /// The video enums use -1 for Unknown, which keeps 0 free for a real mode or level.
        /// </summary>
        Unknown = -1,
        File = 0,
        Stream = 1,
    }

    public enum VideoCaptureOverlayState
    {
        /// <summary>
        /// No member has the value 0, so a default VideoCaptureOverlayState is not a named state.
        /// </summary>
        Unknown = -1,
        Shown = 1,
        Started = 2,
        Stopped = 3,
        Dismissed = 4,
    }

    public enum VideoQualityLevel
    {
        Unknown = -1,
        SD = 0,
        HD = 1,
        XHD = 2,
        FullHD = 3,
    }
}

namespace GooglePlayGames.BasicApi.Events
{
    public enum EventVisibility
    {
        Hidden = 1,
        Revealed = 2,
    }

    public interface IEventsClient
    {
        void FetchAllEvents(DataSource source, System.Action<ResponseStatus, System.Collections.Generic.List<IEvent>> callback);
        void FetchEvent(DataSource source, string eventId, System.Action<ResponseStatus, IEvent> callback);
        /// <summary>
        /// IncrementEvent takes no callback, unlike the two fetch methods.
        /// </summary>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}

namespace GooglePlayGames.BasicApi.Nearby
{
    public interface IDiscoveryListener
    {
        /// <summary>
        /// Endpoints are reported in full when found but only by string id when lost or
        /// disconnected.
        /// </summary>
        void OnEndpointFound(EndpointDetails discoveredEndpoint);
        void OnEndpointLost(string lostEndpointId);
    }

    public interface IMessageListener
    {
        void OnMessageReceived(string remoteEndpointId, byte[] data, bool isReliableMessage);
        void OnRemoteEndpointDisconnected(string remoteEndpointId);
    }

    public enum InitializationStatus
    {
        /// <summary>
        /// Success is 0, so it is also the default value.
        /// </summary>
        Success = 0,
        VersionUpdateRequired = 1,
        InternalError = 2,
    }
}

namespace GooglePlayGames.BasicApi.Video
{
    public interface CaptureOverlayStateListener
    {
        void OnCaptureOverlayStateChanged(VideoCaptureOverlayState overlayState);
    }

    public interface IVideoClient
    {
        void GetCaptureCapabilities(System.Action<ResponseStatus, VideoCapabilities> callback);
        void ShowCaptureOverlay();
        void GetCaptureState(System.Action<ResponseStatus, VideoCaptureState> callback);
        void IsCaptureAvailable(VideoCaptureMode captureMode, System.Action<ResponseStatus, bool> callback);
        bool IsCaptureSupported();
        void RegisterCaptureOverlayStateChangedListener(CaptureOverlayStateListener listener);
        void UnregisterCaptureOverlayStateChangedListener();
    }
}

namespace GooglePlayGames.Native
{
    internal interface IClientImpl
    {
        /// <summary>
        /// GetPlayerStats and SetGravityForPopups take a raw IntPtr to the native API client rather
        /// than a wrapper object.
        /// </summary>
        GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration(GooglePlayGames.BasicApi.PlayGamesClientConfiguration clientConfig);
        TokenClient CreateTokenClient(bool reset);
        void GetPlayerStats(System.IntPtr apiClientPtr, System.Action<GooglePlayGames.BasicApi.CommonStatusCodes, GooglePlayGames.BasicApi.PlayerStats> callback);
        void SetGravityForPopups(System.IntPtr apiClient, GooglePlayGames.BasicApi.Gravity gravity);
    }
}
