// Stand-ins for the Google Play Games plug-in types (GooglePlayGames.BasicApi, .Native) that the
// game's own copies of its interfaces (src/GooglePlayGames/BasicApiTypes.cs, SavedGameTypes.cs)
// name: only the types, with no behaviour, since nothing here calls those services.
namespace GooglePlayGames.BasicApi
{
	// The outcome of a Play Games request.
	public enum ResponseStatus
	{
		Success,
		InternalError,
		NotAuthorized,
		Timeout,
	}

	// Google Play services' status codes.
	public enum CommonStatusCodes
	{
		Success,
		InternalError,
	}

	public class PlayerStats
	{
	}
}

namespace GooglePlayGames.BasicApi.Events
{
	public interface IEvent
	{
		string Id { get; }
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class TurnBasedMatch
	{
	}

	public class Invitation
	{
	}
}

namespace GooglePlayGames.BasicApi.Nearby
{
	public struct EndpointDetails
	{
	}
}

namespace GooglePlayGames.BasicApi.Video
{
	public class VideoCapabilities
	{
	}

	public class VideoCaptureState
	{
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public struct SavedGameMetadataUpdate
	{
	}
}

namespace GooglePlayGames.Native
{
	public interface TokenClient
	{
	}
}

namespace GooglePlayGames.Native.PInvoke
{
	public class PlatformConfiguration
	{
	}
}
