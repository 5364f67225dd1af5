// Stand-in for UnityEngine.Social, the platform's leaderboard service (the engine's API over Game
// Center): nothing is contacted. The login answers true on a later frame, a reported score and the
// leaderboard's opening are printed.
using System;

namespace UnityEngine
{
    public static class Social
    {
        public static LocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("Leaderboard: score " + score + " reported to \"" + board + "\"");
            callback(true);
        }

        public static void ShowLeaderboardUI() => Console.WriteLine("Leaderboard shown");
    }

    public class LocalUser
    {
        public void Authenticate(Action<bool> callback) => EngineHost.Later(0, () => callback(true));
    }
}
