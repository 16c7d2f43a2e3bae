/*
 * Per-mode match statistics stored as JSON in PlayerPrefs. UserStats holds one GameStatsData per
 * game mode, created on the first match in that mode. Each one keeps running totals over all
 * matches plus an array of the latest ten matches, from which the ranked counts, average and rates
 * are computed. Rates return 0 when there are no matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MatchData
{
    public bool isWin;
    public int kills;
    public int points;
}

[Serializable]
public class GameStatsData
{
    /// <summary>
    /// Size of the window of recent matches.
    /// </summary>
    public const int rankedMatches = 10;

    public GameMode mode;
    public int matchCount;
    public int winCount;
    public int killCount;
    /// <summary>
    /// Oldest match first; AddMatch rebuilds the array on every call.
    /// </summary>
    public MatchData[] matches = new MatchData[0];

    public GameStatsData()
    {
    }

    public GameStatsData(GameMode mode)
    {
        this.mode = mode;
    }

    public void AddMatch(bool isWin, int kills, int points)
    {
        matchCount++;
        winCount += isWin ? 1 : 0;
        killCount += kills;

        var list = new List<MatchData>(matches);
        list.Add(new MatchData { isWin = isWin, kills = kills, points = points });
        if (list.Count > rankedMatches)
        {
            // Drops the oldest entries: with 11 stored, index 0 is removed and ten remain.
            list.RemoveRange(0, list.Count - rankedMatches);
        }
        matches = list.ToArray();
    }

    public int GetRankedWinCount()
    {
        int count = 0;
        foreach (var m in matches)
        {
            count += m.isWin ? 1 : 0;
        }
        return count;
    }

    public int GetRankedKillCount()
    {
        int count = 0;
        foreach (var m in matches)
        {
            count += m.kills;
        }
        return count;
    }

    public int GetRankedAvgPoints()
    {
        int sum = 0;
        foreach (var m in matches)
        {
            sum += m.points;
        }
        // Average rounded to a whole number: points of 10 and 13 give 11.5, which becomes 12.
        return matches.Length == 0 ? 0 : Mathf.RoundToInt((float)sum / matches.Length);
    }

    public float GetRankedWinRate()
    {
        // Win rate as a percent: 7 wins in 10 recent matches gives 70.
        return Rate(100f * GetRankedWinCount(), matches.Length);
    }

    public float GetRankedKillRatio()
    {
        // Average kills per match, not kills per death.
        return Rate(GetRankedKillCount(), matches.Length);
    }

    public float GetTotalWinRate()
    {
        return Rate(100f * winCount, matchCount);
    }

    public float GetTotalKillRatio()
    {
        return Rate(killCount, matchCount);
    }

    static float Rate(float value, int count)
    {
        return count == 0 ? 0f : value / count;
    }
}

[Serializable]
public class UserStats
{
    public static UserStats active;
    const string key = "stats";

    public List<GameStatsData> games = new List<GameStatsData>();

    public static void Create()
    {
        active = new UserStats();
    }

    public static void Load()
    {
        // Null when nothing is saved, and Create must then be called before AddMatch.
        active = PlayerPrefs.HasKey(key) ? JsonUtility.FromJson<UserStats>(PlayerPrefs.GetString(key)) : null;
    }

    public static void Save()
    {
        PlayerPrefs.SetString(key, JsonUtility.ToJson(active));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Modes with the same value, such as Solo and Deathmatch, share one entry; the result is null
    /// for a mode with no matches yet.
    /// </summary>
    public GameStatsData GetGame(GameMode mode)
    {
        return games.Find(x => x.mode == mode);
    }

    /// <summary>
    /// reward is stored as the match's points.
    /// </summary>
    public void AddMatch(GameMode mode, bool isWin, int kills, int reward)
    {
        var game = GetGame(mode);
        if (game == null)
        {
            game = new GameStatsData(mode);
            games.Add(game);
        }
        game.AddMatch(isWin, kills, reward);
    }
}
