/*
 * Holds seven power-ups, each upgradable through five levels, with a message and a gold price for
 * every step. Awake seeds stored levels to 0 on first run, loads them clamped to 0..TOTAL_LEVELS
 * into a static array, and fills the name, message and price tables. The current level is also the
 * index of the next upgrade in Messages and Prices, so the getters describe what the next purchase
 * would give. UpgradePowerUp charges that price, raises the level and writes it back to
 * StoredData. All state is static and set in Awake, so an instance must awake before any getter
 * runs.
 */
using UnityEngine;

public class PowerUpUpgrader : MonoBehaviour {
    
    /// <summary>
    /// Number of upgrade steps and also the highest level, at which GetMessage and GetPrice stop
    /// indexing the tables.
    /// </summary>
    public static int TOTAL_LEVELS = 5;

    /// <summary>
    /// Indexed [power-up, level]. The entry at level n describes, or prices, the upgrade that takes
    /// the power-up from level n to n+1.
    /// </summary>
    private static string[,] Messages;
    private static int[,] Prices;
    /// <summary>
    /// Display names indexed by PowerUps value, filled in Awake.
    /// </summary>
    private static string[] Name;
    /// <summary>
    /// Upgrades bought per power-up, from 0 to TOTAL_LEVELS; the in-memory copy of the level values
    /// kept in StoredData.
    /// </summary>
    private static int[] currentLevels;

    public enum PowerUps
    {
        SNOW_MOBILE,
        SUBMARINE,
        BUBBLE,
        CANNON,
        JETPACK,
        SHIELD,
        WINGS,
        /// <summary>
        /// Count of power-ups, used to size every table. A new power-up must go before it and also
        /// needs its own case in UpgradePowerUp.
        /// </summary>
        SIZE
    };

	void Awake ()
    {
        currentLevels = new int[(int)PowerUps.SIZE];
        Messages = new string[(int)PowerUps.SIZE, TOTAL_LEVELS];
        Prices = new int[(int)PowerUps.SIZE, TOTAL_LEVELS];
        Name = new string[(int)PowerUps.SIZE];

        // BUBBLE_LVL alone marks a first run; when it is missing, all seven level keys are written
        // as 0.
        if (!StoredData.GetExists(StoredData.dataTypes.BUBBLE_LVL))
        {
		    StoredData.SaveData(StoredData.dataTypes.SNOWMOBILE_LVL, 0);
            StoredData.SaveData(StoredData.dataTypes.SUBMARINE_LVL, 0);
            StoredData.SaveData(StoredData.dataTypes.BUBBLE_LVL, 0);
            StoredData.SaveData(StoredData.dataTypes.CANNON_LVL, 0);
            StoredData.SaveData(StoredData.dataTypes.JETPACK_LVL, 0);
            StoredData.SaveData(StoredData.dataTypes.SHIELD_LVL, 0);
            StoredData.SaveData(StoredData.dataTypes.WINGS_LVL, 0);
        }

        Name[(int)PowerUps.SNOW_MOBILE] = "Snowmobile";
        Name[(int)PowerUps.SUBMARINE] = "Submarine";
        Name[(int)PowerUps.BUBBLE] = "Bubble";
        Name[(int)PowerUps.CANNON] = "Cannon";
        Name[(int)PowerUps.JETPACK] = "JetPack";
        Name[(int)PowerUps.SHIELD] = "Shield";
        Name[(int)PowerUps.WINGS] = "Wings";

        // Clamping keeps loaded levels within 0 to 5, so they either index the tables or hit the
        // maxed-out checks. For example, a stored 7 loads as 5 and a stored -1 loads as 0.
        currentLevels[(int)PowerUps.SNOW_MOBILE] = Mathf.Clamp(StoredData.GetInt(StoredData.dataTypes.SNOWMOBILE_LVL), 0, TOTAL_LEVELS);
        currentLevels[(int)PowerUps.SUBMARINE] = Mathf.Clamp(StoredData.GetInt(StoredData.dataTypes.SUBMARINE_LVL), 0, TOTAL_LEVELS);
        currentLevels[(int)PowerUps.BUBBLE] = Mathf.Clamp(StoredData.GetInt(StoredData.dataTypes.BUBBLE_LVL), 0, TOTAL_LEVELS);
        currentLevels[(int)PowerUps.CANNON] = Mathf.Clamp(StoredData.GetInt(StoredData.dataTypes.CANNON_LVL), 0, TOTAL_LEVELS);
        currentLevels[(int)PowerUps.JETPACK] = Mathf.Clamp(StoredData.GetInt(StoredData.dataTypes.JETPACK_LVL), 0, TOTAL_LEVELS);
        currentLevels[(int)PowerUps.SHIELD] = Mathf.Clamp(StoredData.GetInt(StoredData.dataTypes.SHIELD_LVL), 0, TOTAL_LEVELS);
        currentLevels[(int)PowerUps.WINGS] = Mathf.Clamp(StoredData.GetInt(StoredData.dataTypes.WINGS_LVL), 0, TOTAL_LEVELS);

        //Snowmobile
        Messages[(int)PowerUps.SNOW_MOBILE, 0] = "Add 5 seconds to the snowmobile!";
        Messages[(int)PowerUps.SNOW_MOBILE, 1] = "Add a cannon! Shoots 3 times!";
        Messages[(int)PowerUps.SNOW_MOBILE, 2] = "+1 missile for the cannon!";
        Messages[(int)PowerUps.SNOW_MOBILE, 3] = "Attach a coin magnet to attract coins!";
        Messages[(int)PowerUps.SNOW_MOBILE, 4] = "+2 missiles for the cannon!";

        Prices[(int)PowerUps.SNOW_MOBILE, 0] = 1500;
        Prices[(int)PowerUps.SNOW_MOBILE, 1] = 7000;
        Prices[(int)PowerUps.SNOW_MOBILE, 2] = 8000;
        Prices[(int)PowerUps.SNOW_MOBILE, 3] = 10000;
        Prices[(int)PowerUps.SNOW_MOBILE, 4] = 10000;

        //Submarine
        Messages[(int)PowerUps.SUBMARINE, 0] = "Add 5 seconds to the submarine!";
        Messages[(int)PowerUps.SUBMARINE, 1] = "Add a cannon! Shoots 3 times!";
        Messages[(int)PowerUps.SUBMARINE, 2] = "+1 missile for the cannon!";
        Messages[(int)PowerUps.SUBMARINE, 3] = "Attach a coin magnet to attract coins!";
        Messages[(int)PowerUps.SUBMARINE, 4] = "+2 missiles for the cannon!";
        
        Prices[(int)PowerUps.SUBMARINE, 0] = 1500;
        Prices[(int)PowerUps.SUBMARINE, 1] = 7000;
        Prices[(int)PowerUps.SUBMARINE, 2] = 8000;
        Prices[(int)PowerUps.SUBMARINE, 3] = 10000;
        Prices[(int)PowerUps.SUBMARINE, 4] = 10000;
        
        //Bubble
        Messages[(int)PowerUps.BUBBLE, 0] = "Add 4 seconds to the bubble!";
        Messages[(int)PowerUps.BUBBLE, 1] = "Add protection against small obstacles!";
        Messages[(int)PowerUps.BUBBLE, 2] = "Add protection against big obstacles!";
        Messages[(int)PowerUps.BUBBLE, 3] = "Attach a coin magnet to attract coins!";
        Messages[(int)PowerUps.BUBBLE, 4] = "Add 4 seconds to the bubble!";
        
        Prices[(int)PowerUps.BUBBLE, 0] = 1000;
        Prices[(int)PowerUps.BUBBLE, 1] = 5000;
        Prices[(int)PowerUps.BUBBLE, 2] = 8000;
        Prices[(int)PowerUps.BUBBLE, 3] = 10000;
        Prices[(int)PowerUps.BUBBLE, 4] = 5000;
        
        //Cannon
        Messages[(int)PowerUps.CANNON, 0] = "+2 missiles for the cannon!";
        Messages[(int)PowerUps.CANNON, 1] = "+20 coins upon destroying obstacles";
        Messages[(int)PowerUps.CANNON, 2] = "Add protection against small obstacles!";
        Messages[(int)PowerUps.CANNON, 3] = "+2 missiles for the cannon!";
        Messages[(int)PowerUps.CANNON, 4] = "Add protection against big obstacles!";

        Prices[(int)PowerUps.CANNON, 0] = 1500;
        Prices[(int)PowerUps.CANNON, 1] = 7000;
        Prices[(int)PowerUps.CANNON, 2] = 10000;
        Prices[(int)PowerUps.CANNON, 3] = 10000;
        Prices[(int)PowerUps.CANNON, 4] = 12000;
        
        //Jetpack
        Messages[(int)PowerUps.JETPACK, 0] = "Add 5 seconds to the jetpack!";
        Messages[(int)PowerUps.JETPACK, 1] = "Add protection against small obstacles!";
        Messages[(int)PowerUps.JETPACK, 2] = "Add protection against big obstacles!";
        Messages[(int)PowerUps.JETPACK, 3] = "+20 coins upon destroying obstacles";
        Messages[(int)PowerUps.JETPACK, 4] = "Attach a coin magnet to attract coins!";

        Prices[(int)PowerUps.JETPACK, 0] = 2000;
        Prices[(int)PowerUps.JETPACK, 1] = 6000;
        Prices[(int)PowerUps.JETPACK, 2] = 8000;
        Prices[(int)PowerUps.JETPACK, 3] = 10000;
        Prices[(int)PowerUps.JETPACK, 4] = 12000;
        
        //Shield
        Messages[(int)PowerUps.SHIELD, 0] = "Add 4 seconds to the shield!";
        Messages[(int)PowerUps.SHIELD, 1] = "+10 coins upon destroying obstacles";
        Messages[(int)PowerUps.SHIELD, 2] = "Add 4 seconds to the shield!";
        Messages[(int)PowerUps.SHIELD, 3] = "Attach a coin magnet to attract coins!";
        Messages[(int)PowerUps.SHIELD, 4] = "+10 coins upon destroying obstacles";
        
        Prices[(int)PowerUps.SHIELD, 0] = 1000;
        Prices[(int)PowerUps.SHIELD, 1] = 4000;
        Prices[(int)PowerUps.SHIELD, 2] = 5000;
        Prices[(int)PowerUps.SHIELD, 3] = 8000;
        Prices[(int)PowerUps.SHIELD, 4] = 5000;
        
        //Wings
        Messages[(int)PowerUps.WINGS, 0] = "Add 5 seconds to the wings!";
        Messages[(int)PowerUps.WINGS, 1] = "+2 hops";
        Messages[(int)PowerUps.WINGS, 2] = "Add protection against small obstacles!";
        Messages[(int)PowerUps.WINGS, 3] = "Attach a coin magnet to attract coins!";
        Messages[(int)PowerUps.WINGS, 4] = "Add protection against big obstacles!";

        Prices[(int)PowerUps.WINGS, 0] = 1000;
        Prices[(int)PowerUps.WINGS, 1] = 4500;
        Prices[(int)PowerUps.WINGS, 2] = 6000;
        Prices[(int)PowerUps.WINGS, 3] = 8000;
        Prices[(int)PowerUps.WINGS, 4] = 10000;
    }

    public static string GetName(PowerUps type)
    {
        return Name[(int)type];
    }

    public static string GetMessage(PowerUps type)
    {
        // At level 5 the message table has no column left, so the maxed case returns before
        // indexing.
        if (currentLevels[(int)type] == TOTAL_LEVELS)
        {
            return "No more upgrades";
        }
        return Messages[(int)type, currentLevels[(int)type]];
    }

    /// <summary>
    /// Example: SHIELD at level 2 costs Prices[SHIELD, 2] = 5000. After that upgrade, level 3 gives
    /// 8000, and at level 5 the method returns 0.
    /// </summary>
    public static int GetPrice(PowerUps type)
    {   
        if (currentLevels[(int)type] == TOTAL_LEVELS)
        {
            return 0;
        }
        return Prices[(int)type, currentLevels[(int)type]];
    }

    /// <summary>
    /// Returns the in-memory level, which already reflects every successful upgrade without another
    /// read from storage.
    /// </summary>
    public static int GetLevel (PowerUps type)
    {
        return currentLevels[(int)type];
    }

    /// <summary>
    /// Charges the current GetPrice through GoldPurchaseController, and only on SUCCESS raises and
    /// saves the level. Returns false both at TOTAL_LEVELS and when the purchase fails, leaving
    /// level and storage unchanged.
    /// </summary>
    public static bool UpgradePowerUp (PowerUps type)
    {
        if (GetLevel(type) < TOTAL_LEVELS )
        {
            bool upgrade = GoldPurchaseController.PurchaseItem(GetPrice(type)) == GoldPurchaseController.PurchaseStates.SUCCESS;
            if (upgrade)
            {
                // The level is raised in memory first, so the value written below is the new one.
                currentLevels[(int)type]++;
                // Maps each power-up to its own StoredData key; a type without a case here would
                // be raised in memory only.
                switch(type)
                {
                    case PowerUps.SNOW_MOBILE:
                        StoredData.SaveData(StoredData.dataTypes.SNOWMOBILE_LVL, currentLevels[(int)type]);
                        break;
                    case PowerUps.SUBMARINE:
                        StoredData.SaveData(StoredData.dataTypes.SUBMARINE_LVL, currentLevels[(int)type]);
                        break;
                    case PowerUps.BUBBLE:
                        StoredData.SaveData(StoredData.dataTypes.BUBBLE_LVL, currentLevels[(int)type]);
                        break;
                    case PowerUps.CANNON:
                        StoredData.SaveData(StoredData.dataTypes.CANNON_LVL, currentLevels[(int)type]);
                        break;
                    case PowerUps.JETPACK:
                        StoredData.SaveData(StoredData.dataTypes.JETPACK_LVL, currentLevels[(int)type]);
                        break;
                    case PowerUps.SHIELD:
                        StoredData.SaveData(StoredData.dataTypes.SHIELD_LVL, currentLevels[(int)type]);
                        break;
                    case PowerUps.WINGS:
                        StoredData.SaveData(StoredData.dataTypes.WINGS_LVL, currentLevels[(int)type]);
                        break;
                }
                return true;
            }

            return false;
        }

        return false;
    }
}
