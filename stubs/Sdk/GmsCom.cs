// Stands in for the Google Play services Java binding types (Com.Google.Android.Gms...) that the
// vendored files in src/Com name but do not hold. Types only: no Android API is reached.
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
