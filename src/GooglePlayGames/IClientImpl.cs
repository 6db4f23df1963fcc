/*
 * Internal platform layer that fetches player stats through a status-code callback and sets popup
 * gravity. It also builds a native platform configuration from client settings and creates a token
 * client, optionally reset.
 */
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    internal interface IClientImpl
    {
        void GetPlayerStats(IntPtr apiClientPtr,
            Action<CommonStatusCodes, PlayerStats> callback);
        void SetGravityForPopups(IntPtr apiClient, Gravity gravity);
        Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration(
            PlayGamesClientConfiguration clientConfig);
        TokenClient CreateTokenClient(bool reset);
    }
}
