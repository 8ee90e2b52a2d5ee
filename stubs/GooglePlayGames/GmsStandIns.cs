// Stand-ins for the Google Play services Java bridge types (Com.Google.Android.Gms.*) that the
// game's own copies of its interfaces (src/Com/Google/Android/Gms/Common/Api/GmsInterfaces.cs)
// name: only the types, with no behaviour, since nothing here talks to Google Play services.
namespace Com.Google.Android.Gms.Common.Api
{
	public class GoogleApiClient
	{
	}

	public class PendingResult<R>
	{
	}

	public class Status
	{
	}
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public class PlayerStats
	{
	}

	public class Stats_LoadPlayerStatsResultObject
	{
	}
}
