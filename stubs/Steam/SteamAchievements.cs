// Stand-in for Steam's achievement service, which can't be had here: the achievement is marked and told once.
using System;

public static class SteamAchievements
{
    public static bool mFirstItemUnlocked;

    public static void PurchasedFirstItem()
    {
        if (mFirstItemUnlocked)
            return;
        mFirstItemUnlocked = true;
        Console.WriteLine("achievement: first item purchased");
    }
}
