// Stand-in of EasyMobile's game services for running the game headless: a local player signs in at once
// and leaderboards are kept in memory.
using System;
using System.Collections.Generic;

namespace EasyMobile
{
    public static class GameServices
    {
        static bool signedIn;
        static readonly SortedDictionary<string, long> bestScores = new SortedDictionary<string, long>(StringComparer.Ordinal);
        static Action userLoginSucceeded;

        // A real sign-in finishes later, after the game has subscribed; here it finishes at once, so a
        // handler added once the player is signed in is told straight away.
        public static event Action UserLoginSucceeded
        {
            add
            {
                userLoginSucceeded += value;
                if (signedIn) value?.Invoke();
            }
            remove { userLoginSucceeded -= value; }
        }

        // Never raised: the local sign-in cannot fail.
#pragma warning disable CS0067
        public static event Action UserLoginFailed;
#pragma warning restore CS0067

        public static void ManagedInit()
        {
            if (signedIn) return;
            signedIn = true;
            userLoginSucceeded?.Invoke();
        }

        public static void ReportScore(long score, string leaderboardName, Action<bool> callback)
        {
            if (!signedIn || leaderboardName == null)
            {
                callback?.Invoke(false);
                return;
            }
            long best;
            if (!bestScores.TryGetValue(leaderboardName, out best) || score > best)
                bestScores[leaderboardName] = score;
            callback?.Invoke(true);
        }

        public static void ShowLeaderboardUI()
        {
            if (bestScores.Count == 0)
            {
                Console.WriteLine("[EasyMobile] Leaderboards: no scores reported");
                return;
            }
            foreach (KeyValuePair<string, long> entry in bestScores)
                Console.WriteLine("[EasyMobile] Leaderboard " + entry.Key + ": best score " + entry.Value);
        }

        /// <summary>For tests: the best score reported to a leaderboard, or null if none was.</summary>
        public static long? GetBestScore(string leaderboardName)
        {
            long best;
            if (leaderboardName != null && bestScores.TryGetValue(leaderboardName, out best)) return best;
            return null;
        }
    }
}
