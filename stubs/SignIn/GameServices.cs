// Stand-in for the platform game services sign-in and leaderboards (Platform/Services.cs). There is
// no account on this machine, so the player is never signed in and every sign-in answers false.
using System;

namespace SignIn
{
    public static class GameServices
    {
        public static bool IsAuthenticated()
        {
            return false;
        }

        public static void Authenticate(Action<bool> callback)
        {
            Console.WriteLine("[signin] sign-in asked: not signed in");
            callback(false);
        }

        public static void ShowLeaderboards()
        {
            Console.WriteLine("[signin] leaderboards shown");
        }
    }
}
