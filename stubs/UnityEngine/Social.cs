// Stands in for Unity's Social API: a local user who signs in and leaderboards kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class LocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            // Sign-in here always succeeds at once and calls back with true, unlike a real
            // platform, which may fail or wait.
            authenticated = true;
            callback?.Invoke(true);
        }
    }

    public static class Social
    {
        static Dictionary<string, List<long>> boards = new Dictionary<string, List<long>>();

        public static LocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (localUser.authenticated)
            {
                if (!boards.TryGetValue(board, out var scores))
                    boards[board] = scores = new List<long>();
                scores.Add(score);
            }
            callback?.Invoke(localUser.authenticated);
        }

        public static void ShowLeaderboardUI(string board)
        {
            Debug.Log("Leaderboard " + board + ":");
            int rank = 0;
            foreach (var score in boards.TryGetValue(board, out var scores) ? scores.OrderByDescending(s => s) : Enumerable.Empty<long>())
                Debug.Log(++rank + ". " + score);
        }
    }
}
