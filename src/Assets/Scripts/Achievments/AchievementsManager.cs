/*
 * Tracks a counter per achievement type and unlocks an achievement when its counter reaches that
 * entry's threshold, announcing each unlock through the AchievementUnlocked event.
 * LoadAchievements must run before any Register or Parse call, because it is the only place the
 * achievement dictionary is created. It takes saved lists from PlayerPrefs or, if none decode, the
 * static AchievementData tables. Register methods bump a counter and then call ParseAchievements,
 * which resets that counter after an unlock. SaveAchievements writes the dictionary out as two
 * parallel lists, which LoadAchievementsData pairs back up by index.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AchievementEventArg : System.EventArgs
{
    public Achievement Data;

    public AchievementEventArg(Achievement e)
    {
        Data = e;
    }
}

public class AchievementsManager
{
    private Dictionary<AchievementType, List<Achievement>> _achievements;
    /// <summary>
    /// Running count per type; only the five types added in the constructor are accepted by the
    /// typed Register methods and by Reset.
    /// </summary>
    private Dictionary<AchievementType, int> _achievementKeeper;

    public event System.EventHandler<AchievementEventArg> AchievementUnlocked;

    protected virtual void RaiseAchievementUnlocked(Achievement ach)
    {
        // Copying the delegate to a local keeps the null check and the call on the same delegate
        // if a subscriber detaches in between.
        var handler = AchievementUnlocked;
        if (handler != null) handler(this, new AchievementEventArg(ach));
    }

    public AchievementsManager()
    {
        _achievementKeeper = new Dictionary<AchievementType, int>();
        _achievementKeeper.Add(AchievementType.CollectAtoms, 0);
        _achievementKeeper.Add(AchievementType.CollectSpecialAtoms, 0);
        _achievementKeeper.Add(AchievementType.DeathBetween, 0);
        _achievementKeeper.Add(AchievementType.DeathCount, 0);
        _achievementKeeper.Add(AchievementType.GameCount, 0);
    }

    public void RegisterDeathBetween(Achievement[] _active)
    {
        // No key check is needed here because the constructor always adds DeathBetween; an unlock
        // still depends on a DeathBetween list having been loaded.
        _achievementKeeper[AchievementType.DeathBetween]++;
        ParseAchievements(AchievementType.DeathBetween, _active);
    }

    public void RegisterEvent(AchievementType type, Achievement[] active)
    {
        if (!_achievementKeeper.ContainsKey(type)) return;
        switch (type)
        {
            case AchievementType.CollectAtoms:
                _achievementKeeper[type]++;
                break;
            case AchievementType.CollectSpecialAtoms:
                _achievementKeeper[type]++;
                break;
            case AchievementType.DeathCount:
                _achievementKeeper[type]++;
                break;
            case AchievementType.GameCount:
                _achievementKeeper[type]++;
                break;
            // DeathBetween lands here: its counter is not incremented, but parsing still runs
            // against the current count.
            default:
                break;
        }
        ParseAchievements(type, active);
    }

    public void RegisterEvent(AchievementType type, Achievement[] _active, int amount)
    {
        if (!_achievementKeeper.ContainsKey(type)) return;
        // One call can pass a threshold by a wide margin. For example, a counter of 40 plus 25
        // gives 65 and unlocks a 50 entry, and the surplus 15 is lost when Reset zeroes the
        // counter.
        _achievementKeeper[type] += amount;
        ParseAchievements(type, _active);
    }

    public void ParseAchievements(AchievementType type, Achievement[] activeAchievements)
    {
        // Throws if LoadAchievements has not run yet, because _achievements is still null.
        foreach (var ach in  _achievements.Where(a => a.Key == type))
        {
            foreach (var achievement in ach.Value.Where(a => !a.isUnlocked))
            {
                // Reset zeroes the counter right after an unlock, so later entries in the same
                // pass compare against 0. One call therefore unlocks only the first qualifying
                // entry, unless a later threshold is 0 or less.
                if (_achievementKeeper[type] >= achievement.valueToUnlock)
                {
                    achievement.isUnlocked = true;
                    RaiseAchievementUnlocked(achievement);
                    Reset(type);
                }
            }
        }
    }

    private bool AchivementContains(Achievement _ach, Achievement[] array)
    {
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] == _ach) return true;
        }
        return false;
    }

    public void Reset(AchievementType type)
    {
        if (!_achievementKeeper.ContainsKey(type)) return;
        _achievementKeeper[type] = 0;
    }

    public Achievement[] GetCompletedAchievements()
    {
        List<Achievement> active = new List<Achievement>();
        foreach (var ach in _achievements)
        {
            // Gathers unlocked entries across all types, in dictionary enumeration order.
            IEnumerable<Achievement> query = ach.Value.Where(a => a.isUnlocked == true);
            foreach (var achievement in query)
            {
                active.Add(achievement);
            }
        }
        return active.ToArray();
    }

    public Achievement RandomAchievement(params Achievement[] others)
    {
        Achievement[] achievements = GetAllAchievements();

        // The integer Random.Range excludes its upper bound, so any index from 0 to Length-1 can
        // come up; an empty set would make this index out of range.
        Achievement random = achievements[Random.Range(0, achievements.Length)];

        foreach (var ach in others)
        {
            // A clash with an excluded entry, or an unlocked pick on the next check, is replaced
            // by one draw from the parameterless overload, which applies neither check.
            if (random == ach) random = RandomAchievement();
        }

        if (random.isUnlocked) random = RandomAchievement();

        return random;
    }

    public Achievement RandomAchievement()
    {
        Achievement[] achievements = GetAllAchievements();

        Achievement random = achievements[Random.Range(0, achievements.Length)];
 

        return random;
    }


    public Achievement[] GetAllAchievements()
    {
        List<Achievement> active = new List<Achievement>();
        foreach (var ach in _achievements)
        {
            foreach (var achievement in ach.Value)
            {
                active.Add(achievement);
            }
        }
        return active.ToArray();
    }

    public void SaveAchievements()
    {
        // Keys and lists go into two parallel lists in the dictionary's enumeration order, so
        // position i of one belongs with position i of the other.
        List<AchievementType> activeKeys = new List<AchievementType>();
        List<List<Achievement>> activeAchievements = new List<List<Achievement>>();
        foreach (var achievement in _achievements)
        {
            activeKeys.Add(achievement.Key);
            activeAchievements.Add(achievement.Value);
        }
        PlayerPrefs.SetString("AchievementType_Data", SaveUtils.ObjectToStr(activeKeys));
        PlayerPrefs.SetString("Achievements_Data", SaveUtils.ObjectToStr(activeAchievements));
    }

    public void LoadAchievements()
    {
        // Saved data is decoded once for this check and again for the assignment. When nothing is
        // saved, the shared static tables are used, and their isUnlocked flags stay false unless
        // something set them earlier in the process.
        if (LoadAchievementsData().Count <= 0)
        {
            Debug.Log("No Data to load, let's create some ..");
            _achievements = new Dictionary<AchievementType, List<Achievement>>();
            _achievements.Add(AchievementType.CollectAtoms, AchievementData.AtomsAchievments);
            _achievements.Add(AchievementType.CollectSpecialAtoms, AchievementData.SpecialAtomsAchievments);
            _achievements.Add(AchievementType.GameCount, AchievementData.GameAchievments);
            _achievements.Add(AchievementType.DeathCount, AchievementData.DeathAchievments);
        }
        else
        {
            _achievements = LoadAchievementsData();
        }
    }
    /// <summary>
    /// Just fills achievements dictionary
    /// </summary>
    private Dictionary<AchievementType, List<Achievement>> LoadAchievementsData()
    {
        Dictionary<AchievementType, List<Achievement>> data = new Dictionary<AchievementType, List<Achievement>>();
        List<AchievementType> activeKeys = SaveUtils.StrToObject<List<AchievementType>>(PlayerPrefs.GetString("AchievementType_Data"));
        List<List<Achievement>> activeAchievements = SaveUtils.StrToObject<List<List<Achievement>>>(PlayerPrefs.GetString("Achievements_Data"));

        // If either saved string decodes to null, an empty dictionary comes back and the caller
        // falls back to the defaults.
        if (activeKeys == null || activeAchievements == null)
        {
            return data;
        }

        // Pairs entries by index, so the key list must be at least as long as the achievement
        // list; a repeated key makes Add throw.
        for (int i = 0; i < activeAchievements.Count; i++)
        {
            data.Add(activeKeys[i], activeAchievements[i]);
        }
        return data;
    }
}
