/*
 * Keeps lifetime stats as integers in a static array, loaded from StoredData on Awake and saved
 * back on every change. Each STAT_LIST member indexes both the array and its save key in
 * StatListStr, and changes to most stats are also forwarded to ChallengeController.
 */
using UnityEngine;

public class StatContoller : MonoBehaviour
{
    /// <summary>
    /// Save keys in STAT_LIST order; a key's position, not its wording, ties it to a stat, so both
    /// lists must keep the same order and length.
    /// </summary>
    public static string[] StatListStr = new string[]
    {
        "LAND_DISTANCE_STATS",
        "SWIM_DISTANCE_STATS",
        "GREEN_FISH_STATS",
        "RED_FISH_STATS",
        "BLUE_FISH_STATS",
        "PINK_FISH_STATS",
        "BIG_FISH_STATS",
        "POWERUP_USED_STATS",
        "LIFETIME_COIN_STATS",
        "ORCA_DESTROYED_STATS",
        "SMALL_OBSTACLE_DESTROYED_STATS",
        "BIG_OBSTACLE_DESTROYED_STATS",
        "LONGEST_GAME_STAT",
        "JELLYFISH_DESTROYED_STAT",
        "RAINBOW_JELLYFISH_STAT",
        "CANNON_DESTROY_STAT",
        "TOTAL_EGGS_STAT"
    };

    /// <summary>
    /// Sized by the SIZE member, which equals the number of stats listed before it.
    /// </summary>
    private static int[] StatList = new int[(int)STAT_LIST.SIZE];

    public enum STAT_LIST
    {
        LAND_DISTANCE,
        SWIM_DISTANCE,
        GREEN_FISH,
        RED_FISH,
        BLUE_FISH,
        PINK_FISH,
        BIG_FISH,
        POWERUPS_OBTAINED,
        LIFETIME_COINS,
        ORCAS_DESTROYED,
        SMALL_OBS_DESTROYED,
        BIG_OBS_DESTROYED,
        LONGEST_GAME,
        JELLYFISH_DESTROYED,
        RAINBOW_JELLYFISH_FOUND,
        CANNON_DESTROY,
        TOTAL_EGGS,
        SIZE
    }
    
    void Awake()
    {
        // Only the first key is checked: if it is missing, every key is written as 0.
        if(!StoredData.GetExists(StatListStr[0]))
        {
            for(int i=0; i < (int)STAT_LIST.SIZE; i++)
            {
                StoredData.SaveData(StatListStr[i], 0);
            }
        }

        for(int i=0; i < (int)STAT_LIST.SIZE; i++)
        {
            // If the first key existed but a later one did not, GetInt stores 0 for it and returns
            // -1, so that stat starts at -1 this session.
            StatList[i] = StoredData.GetInt(StatListStr[i]);
        }
    }

    public static void IncreaseStats(STAT_LIST id, int val)
    {
        // Adds val to the running total loaded in Awake and saves the new total at once.
        StatList[(int)id] += val;
        StoredData.SaveData(StatListStr[(int)id], StatList[(int)id]);

        PassToChallenges(id, val);
    }

    public static void SetStat(STAT_LIST id, int val)
    {
        // Replaces the stored value; PassToChallenges then hands val to IncreaseWithID just as
        // IncreaseStats does.
        StatList[(int)id] = val;
        StoredData.SaveData(StatListStr[(int)id], StatList[(int)id]);

        PassToChallenges(id, val);
    }

    private static void PassToChallenges(STAT_LIST id, int val)
    {
        // Each case maps a stat to its challenge counter; LIFETIME_COINS, LONGEST_GAME and
        // TOTAL_EGGS fall to default and reach no challenge.
        switch(id)
        {
            case STAT_LIST.RED_FISH:
                ChallengeController.IncreaseWithID(ChallengeController.ChallengeListID.RED_FISH, val);
                break;
            case STAT_LIST.BLUE_FISH:
                ChallengeController.IncreaseWithID(ChallengeController.ChallengeListID.BLUE_FISH, val);
                break;
            case STAT_LIST.GREEN_FISH:
                ChallengeController.IncreaseWithID(ChallengeController.ChallengeListID.GREEN_FISH, val);
                break;
            case STAT_LIST.BIG_FISH:
                ChallengeController.IncreaseWithID(ChallengeController.ChallengeListID.BIG_FISH, val);
                break;
            case STAT_LIST.PINK_FISH:
                ChallengeController.IncreaseWithID(ChallengeController.ChallengeListID.PINK_FISH, val);
                break;
            case STAT_LIST.LAND_DISTANCE:
                ChallengeController.IncreaseWithID(ChallengeController.ChallengeListID.DISTANCE_LAND, val);
                break;
            case STAT_LIST.SWIM_DISTANCE:
                ChallengeController.IncreaseWithID(ChallengeController.ChallengeListID.DISTANCE_SWIM, val);
                break;
            case STAT_LIST.POWERUPS_OBTAINED:
                ChallengeController.IncreaseWithID(ChallengeController.ChallengeListID.USE_POWERUPS, val);
                break;
            case STAT_LIST.JELLYFISH_DESTROYED:
                ChallengeController.IncreaseWithID(ChallengeController.ChallengeListID.DESTROY_JELLY, val);
                break;
            case STAT_LIST.RAINBOW_JELLYFISH_FOUND:
                ChallengeController.IncreaseWithID(ChallengeController.ChallengeListID.FIND_RAINBOW_JELLY, val);
                break;
            case STAT_LIST.SMALL_OBS_DESTROYED:
                ChallengeController.IncreaseWithID(ChallengeController.ChallengeListID.DESTROY_SMALL, val);
                break;
            case STAT_LIST.BIG_OBS_DESTROYED:
                ChallengeController.IncreaseWithID(ChallengeController.ChallengeListID.DESTROY_BIG, val);
                break;
            case STAT_LIST.CANNON_DESTROY:
                ChallengeController.IncreaseWithID(ChallengeController.ChallengeListID.DESTROY_WITH_CANNON, val);
                break;
            case STAT_LIST.ORCAS_DESTROYED:
                ChallengeController.IncreaseWithID(ChallengeController.ChallengeListID.DESTROY_ORCA, val);
                break;
            default:
                break;
        }
    }

    public static int GetStat(STAT_LIST id)
    {
        return StatList[(int)id];
    }

    public static int GetMaxDistance()
    {
        // The longest run is kept as the LONGEST_GAME stat.
        return StatList[(int)STAT_LIST.LONGEST_GAME];
    }

}
