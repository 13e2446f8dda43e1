// Stand-in for the Google Play Game Services plug-in: no service is reached. Signing in succeeds
// on a later frame; leaderboards shown and scores submitted are printed.
using System;
using Prime31;

public static class PlayGameServices
{
    public static bool isSignedIn()
    {
        return Device.Current.signedIn;
    }

    public static void authenticate()
    {
        Console.WriteLine("[games] signing in");
        Device device = Device.Current;
        Device.Later(() =>
        {
            device.signedIn = true;
            Console.WriteLine("[games] signed in");
        });
    }

    public static void showLeaderboard(string leaderboardId)
    {
        Console.WriteLine("[games] leaderboard " + leaderboardId + " shown");
    }

    public static void submitScore(string leaderboardId, long score)
    {
        Console.WriteLine("[games] score " + score + " submitted to leaderboard " + leaderboardId);
    }
}
