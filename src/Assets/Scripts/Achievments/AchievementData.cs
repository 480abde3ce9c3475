/*
 * Holds the built-in achievement tables as static lists grouped by what they count, with each
 * entry giving a threshold, a message and a reward. AchievementsManager puts these same list
 * instances into its dictionary when no saved data exists. Setting isUnlocked there therefore
 * changes the objects held here for as long as the process runs. Order within a list matters,
 * because the manager checks entries front to back.
 */
using System.Collections.Generic;

public static class AchievementData
{
    /// <summary>
    /// Thresholds are compared against a running counter that the manager zeroes after each unlock,
    /// so each entry needs its own count gathered after the previous one unlocked. For example, 50
    /// then 100 means 150 special atoms in total.
    /// </summary>
    public static List<Achievement> SpecialAtomsAchievments = new List<Achievement>
    {
        new Achievement {valueToUnlock = 50, Message = "Collect a total of 50 special atoms.", reward = 100},
        new Achievement {valueToUnlock = 100, Message = "Collect a total of 100 special atoms.", reward = 500},
        new Achievement {valueToUnlock = 300, Message = "Collect a total of 300 special atoms.", reward = 100},
        new Achievement {valueToUnlock = 500, Message = "Collect a total of 500 special atoms.", reward = 1500},
        new Achievement {valueToUnlock = 1000, Message = "Collect a total of 1000 special atoms.", reward = 2000}
    };

    public static List<Achievement> AtomsAchievments = new List<Achievement>
    {
        new Achievement {valueToUnlock = 100, Message = "Collect 100 atoms in one game", reward = 500},
        new Achievement {valueToUnlock = 300, Message = "Collect 300 atoms in one game", reward = 1000},
        new Achievement {valueToUnlock = 500, Message = "Collect 500 atoms in one game", reward = 1500},
        new Achievement {valueToUnlock = 1000, Message = "Collect 1000 atoms in one game", reward = 2000},
        new Achievement {valueToUnlock = 5000, Message = "Collect a total of 5000 atoms", reward = 5000}
    };


    public static List<Achievement> GameAchievments = new List<Achievement>
    {
        new Achievement {valueToUnlock = 10, Message = "Play 10 games.", reward = 200},
        new Achievement {valueToUnlock = 30, Message = "Play 30 games.", reward = 1000},
        new Achievement {valueToUnlock = 50, Message = "Play 50 games.", reward = 3000}
    };

    public static List<Achievement> DeathAchievments = new List<Achievement>
    {
        new Achievement {valueToUnlock = 3, Message = "Die 3 times.", reward = 100},
        new Achievement {valueToUnlock = 10, Message = "Die 10 times.", reward = 500}
    };

    /// <summary>
    /// These entries set distanceA rather than valueToUnlock, so their valueToUnlock stays 0.
    /// </summary>
    public static List<Achievement> DistanceAchievments = new List<Achievement>
    {
        new Achievement {distanceA = 1000, Message = "Reach 100 meters.", reward = 100},
        new Achievement {distanceA = 300, Message = "Reach 300 meters.", reward = 300},
        new Achievement {distanceA = 500, Message = "Reach 500 meters.", reward = 1000},
    };
}
