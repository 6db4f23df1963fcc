/*
 * Delegate that reports a progress value for an id and answers success through a bool callback.
 */
using System;

using UnityEngine;

using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.Native;

namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress,
        Action<bool> callback);
}
