/*
 * Wraps an encrypted Easy Save (ES3) file for saved settings, progress and stats. Awake creates
 * the settings and file, then LoadSequence seeds defaults for missing keys and copies saved values
 * into statics on GameController, EasyMobileInit and DailyRewards. Every static getter and saver
 * uses the settings created there; enum overloads turn a dataTypes member into a key by array
 * position, and string overloads let other classes supply their own keys.
 */
using UnityEngine;
using System;

public class StoredData : MonoBehaviour
{
    /// <summary>
    /// Indexed by casting a dataTypes member, so each string's position decides which saved value
    /// that member reads and writes; reordering either list changes it.
    /// </summary>
    private static string[] dataTypeKeys = new string[]
    {
        "TotalCoins",
        "Music",
        "OwnedEggs",
        "Aurora_On",
        "Ad_Free",
        "Last_Date_Rated",
        "Game_Rated",
        "Last_Played",
        "Current_Day",
        "Snowmobile_level",
        "Submarine_level",
        "Bubble_level",
        "Cannon_level",
        "Jetpack_level",
        "Shield_level",
        "Wings_level",
        "Tutorial_Sequence",
        "Initial_Egg"
    };

    /// <summary>
    /// Every read and write in this class goes to this one file.
    /// </summary>
    private static string fileName = "data.es3";
    private static ES3Settings eS3Settings;

    /// <summary>
    /// COINS = 0 makes each member's value its index into dataTypeKeys.
    /// </summary>
    public enum dataTypes
    {
        COINS = 0,
        OWNED_EGGS,
        MUSIC,
        AURORA_ON,
        AD_FREE,
        LAST_RATE_DATE,
        GAME_RATED,
        LAST_PLAY,
        CURRENT_DAY,
        SNOWMOBILE_LVL,
        SUBMARINE_LVL,
        BUBBLE_LVL,
        CANNON_LVL,
        JETPACK_LVL,
        SHIELD_LVL,
        WINGS_LVL,
        TUTORIAL_SEQUENCE,
        INITIAL_EGG
    };

    void Awake()
    {
        // Loading runs only while GameController.GM is unset; any other instance removes itself
        // immediately and skips it.
        if(GameController.GM != null)
        {
            DestroyImmediate(gameObject);
            return;
        }

        eS3Settings = new ES3Settings(ES3.EncryptionType.AES, "ENCRYPTION_PASSWORD_PLACEHOLDER");
        // On first launch one entry is written so the file exists before the key checks.
        if(!ES3.FileExists(fileName))
        {
            ES3.Save("Name:", "PolarRun", StoredData.fileName, eS3Settings);
        }
        LoadSequence();
    }

    private static void LoadSequence()
    {
        // Each missing key gets its default first, so the loads below read a saved value rather
        // than their fallback.
        if(!ES3.KeyExists(dataTypeKeys[(int)StoredData.dataTypes.COINS], StoredData.fileName, eS3Settings))
        {
            SaveData(StoredData.dataTypes.COINS, 0);
        }

        if(!ES3.KeyExists(dataTypeKeys[(int)StoredData.dataTypes.OWNED_EGGS], StoredData.fileName, eS3Settings))
        {
            SaveData(StoredData.dataTypes.OWNED_EGGS, 0);
        }

        if(!ES3.KeyExists(dataTypeKeys[(int)StoredData.dataTypes.AD_FREE], StoredData.fileName, eS3Settings))
        {
            SaveData(StoredData.dataTypes.AD_FREE, false);
        }

        if(!ES3.KeyExists(dataTypeKeys[(int)StoredData.dataTypes.INITIAL_EGG], StoredData.fileName, eS3Settings))
        {
            SaveData(StoredData.dataTypes.INITIAL_EGG, true);
        }

        if(!ES3.KeyExists(dataTypeKeys[(int)StoredData.dataTypes.LAST_RATE_DATE], StoredData.fileName, eS3Settings))
        {
            // Both dates are seeded with yesterday, so on the first day they already lie in the
            // past.
            SaveData(StoredData.dataTypes.LAST_RATE_DATE, DateTime.Today.AddDays(-1));
        }

        if(!ES3.KeyExists(dataTypeKeys[(int)StoredData.dataTypes.GAME_RATED], StoredData.fileName, eS3Settings))
        {
            SaveData(StoredData.dataTypes.GAME_RATED, false);
        }

        if(!ES3.KeyExists(dataTypeKeys[(int)StoredData.dataTypes.LAST_PLAY], StoredData.fileName, eS3Settings))
        {
            SaveData(StoredData.dataTypes.LAST_PLAY, DateTime.Today.AddDays(-1));
        }

        if(!ES3.KeyExists(dataTypeKeys[(int)StoredData.dataTypes.CURRENT_DAY], StoredData.fileName, eS3Settings))
        {
            SaveData(StoredData.dataTypes.CURRENT_DAY, 0);
        }

        // The third argument is the value returned if the key is absent.
        GameController.TotalCoins = ES3.Load<int>(dataTypeKeys[(int)StoredData.dataTypes.COINS], StoredData.fileName, 0, eS3Settings);
        GameController.OwnedEggs = ES3.Load<int>(dataTypeKeys[(int)StoredData.dataTypes.OWNED_EGGS], StoredData.fileName, 0, eS3Settings);
        GameController.AdFree = ES3.Load<bool>(dataTypeKeys[(int)StoredData.dataTypes.AD_FREE], StoredData.fileName, false, eS3Settings);
        GameController.InitialEgg = ES3.Load<bool>(dataTypeKeys[(int)StoredData.dataTypes.INITIAL_EGG], StoredData.fileName, false, eS3Settings);
        EasyMobileInit.LastRatedDate = ES3.Load<DateTime>(dataTypeKeys[(int)StoredData.dataTypes.LAST_RATE_DATE], StoredData.fileName, DateTime.Today, eS3Settings);
        EasyMobileInit.GameRated = ES3.Load<bool>(dataTypeKeys[(int)StoredData.dataTypes.GAME_RATED], StoredData.fileName, false, eS3Settings);
        DailyRewards.lastPlayed = ES3.Load<DateTime>(dataTypeKeys[(int)StoredData.dataTypes.LAST_PLAY], StoredData.fileName, DateTime.Today, eS3Settings);
        // The stored int is cast to DailyRewards.DAY.
        DailyRewards.currentDay = (DailyRewards.DAY)ES3.Load<int>(dataTypeKeys[(int)StoredData.dataTypes.CURRENT_DAY], StoredData.fileName, 0, eS3Settings);

    }

    public static void SaveData(StoredData.dataTypes type, int value)
    {
        ES3.Save(dataTypeKeys[(int)type], value, StoredData.fileName, eS3Settings);
    }

    public static void SaveData(StoredData.dataTypes type, bool value)
    {
        ES3.Save(dataTypeKeys[(int)type], value, StoredData.fileName, eS3Settings);
    }

    public static void SaveData(StoredData.dataTypes type, DateTime value)
    {
        ES3.Save(dataTypeKeys[(int)type], value, StoredData.fileName, eS3Settings);
    }

    public static int GetInt(dataTypes type)
    {
        // A missing key is saved as 0 but reported as -1 this once; the next call returns 0.
        if(!ES3.KeyExists(dataTypeKeys[(int)type], StoredData.fileName, eS3Settings))
        {
            SaveData(type, 0);
            return -1;
        }
        return ES3.Load<int>(dataTypeKeys[(int)type], StoredData.fileName, eS3Settings);
    }

    public static bool GetBool(dataTypes type)
    {
        // A missing key is saved and returned as false, so a first read looks the same as a stored
        // false.
        if(!ES3.KeyExists(dataTypeKeys[(int)type], StoredData.fileName, eS3Settings))
        {
            SaveData(type, false);
            return false;
        }
        return ES3.Load<bool>(dataTypeKeys[(int)type], StoredData.fileName, eS3Settings);
    }

    public static DateTime GetDateTime(dataTypes type)
    {
        // A missing date is saved as today and returned.
        if(!ES3.KeyExists(dataTypeKeys[(int)type], StoredData.fileName, eS3Settings))
        {
            SaveData(type, DateTime.Today);
            return DateTime.Today;
        }
        return ES3.Load<DateTime>(dataTypeKeys[(int)type], StoredData.fileName, eS3Settings);
    }

    public static bool GetExists(dataTypes type)
    {
        return ES3.KeyExists(dataTypeKeys[(int)type], StoredData.fileName, eS3Settings);
    }

    public static void SaveData(string key, int value)
    {
        ES3.Save(key, value, StoredData.fileName, eS3Settings);
    }

    public static void SaveData(string key, bool value)
    {
        ES3.Save(key, value, StoredData.fileName, eS3Settings);
    }

    public static void SaveData(string key, ChallengeController.ChallengeListProperties info)
    {
        // Saves the challenge record object under the caller's key.
        ES3.Save(key, info, StoredData.fileName, eS3Settings);
    }

    public static ChallengeController.ChallengeListProperties GetChallengeList(string key)
    {
        return ES3.Load<ChallengeController.ChallengeListProperties>(key, StoredData.fileName, eS3Settings);
    }

    public static int GetInt(string key)
    {
        // Same rule as the enum overload: -1 on the first read of a missing key, 0 after.
        if(!ES3.KeyExists(key, StoredData.fileName, eS3Settings))
        {
            SaveData(key, 0);
            return -1;
        }
        return ES3.Load<int>(key, StoredData.fileName, eS3Settings);
    }

    public static bool GetBool(string key)
    {
        if(!ES3.KeyExists(key, StoredData.fileName, eS3Settings))
        {
            SaveData(key, false);
            return false;
        }
        return ES3.Load<bool>(key, StoredData.fileName, eS3Settings);
    }

    public static bool GetExists(string key)
    {
        return ES3.KeyExists(key, StoredData.fileName, eS3Settings);
    }
}
