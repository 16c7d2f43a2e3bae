/*
 * Wraps Unity's Social API to sign in, show leaderboards and post scores.
 */
using System;
using UnityEngine;

public static class BoardGoogle
{
    /// <summary>
    /// These ids are indexed by the GameMode value cast to int, so their order must match that
    /// enum.
    /// </summary>
    static readonly string[] _boards = { "leaderboard_solo", "leaderboard_team", "leaderboard_training" };

    public static bool isConnected
    {
        get { return Social.localUser.authenticated; }
    }

    public static void SignIn()
    {
        Social.localUser.Authenticate(success => Debug.Log("BoardGoogle sign-in: " + success));
    }

    public static void ShowLeaderboard(GameMode mode)
    {
        Social.ShowLeaderboardUI(_boards[(int)mode]);
    }

    public static void PostScore(GameMode mode, int score, Action<bool> callback)
    {
        Social.ReportScore(score, _boards[(int)mode], callback);
    }
}
