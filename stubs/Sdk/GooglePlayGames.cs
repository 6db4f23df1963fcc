// Stands in for the Google Play Games plugin types that the vendored files in src/GooglePlayGames
// name but do not hold (the plugin's other sources). Types only: nothing here signs in or calls a
// service; the game's own sign-in goes through GooglePlayGameServicesImp (stubs/Services).
namespace GooglePlayGames
{
	public class TokenClient
	{
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum CommonStatusCodes
	{
		Success = 0
	}

	public enum ResponseStatus
	{
		Success = 1
	}

	public class PlayerStats
	{
	}

	public struct PlayGamesClientConfiguration
	{
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation
	{
	}
}

namespace GooglePlayGames.BasicApi.Events
{
	public interface IEvent
	{
	}
}

namespace GooglePlayGames.Native.PInvoke
{
	public class PlatformConfiguration
	{
	}
}
