/*
 * Runs a rotating set of sixteen challenges, two of them shown at once in slots ONE and TWO.
 * challengeList holds each challenge's saved record: progress, base target, level, growth per
 * level and prize. challengeListinfo holds what each slot displays, and currentID maps each slot
 * to a challenge index. Awake seeds defaults on first run, loads everything from StoredData and
 * builds the slot views. Gameplay code then feeds progress through IncreaseWithID or SetWithID,
 * Clicked pays out a finished slot, and SetNewChallenge levels that challenge up and rotates in
 * the next one. Slot progress is copied back into the records and saved every ten seconds and on
 * quit.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// All state is static, so the static entry points work only after an instance has run Awake, which
/// fills the sprites, sound and tables they read.
/// </summary>
public class ChallengeController : MonoBehaviour {
    /// <summary>
    /// SIZE is the slot count, 2, used to size the per-slot arrays; with slot indices 0 and 1, the
    /// expression 1 - index names the other slot.
    /// </summary>
    public enum BoxIDS {
        ONE,
        TWO,
        SIZE
    };

    /// <summary>
    /// Each value's integer is its index into challengeList and challengeListStr, so this order
    /// must match challengeListStr. SIZE (16) is the count, and DESTROY_WITH_CANNON is where
    /// rotation wraps.
    /// </summary>
    public enum ChallengeListID {
        DISTANCE_LAND,
        GREEN_FISH,
        DISTANCE_SWIM,
        BLUE_FISH,
        TOTAL_DISTANCE,
        USE_POWERUPS,
        BIG_FISH,
        GET_COINS_IN_LIFE,
        PINK_FISH,
        DESTROY_SMALL,
        RED_FISH,
        DESTROY_BIG,
        DESTROY_JELLY,
        FIND_RAINBOW_JELLY,
        DESTROY_ORCA,
        DESTROY_WITH_CANNON,
        SIZE
    };
    /// <summary>
    /// COINS prizes scale with level in Clicked, while EGG prizes are paid at the flat prizeAmount.
    /// </summary>
    public enum PrizeType {
        COINS,
        EGG
    };

    /// <summary>
    /// Seconds before the first SaveProgress call and between later calls.
    /// </summary>
    private const float SAVE_TIMER = 10f;

    /// <summary>
    /// Assigned in the Inspector; Awake copies them into the statics below so static methods such
    /// as SetNewChallenge can pick a slot's prize image.
    /// </summary>
    public Sprite myCoin, myEgg;
    private static Sprite coin, egg;

    public AudioClip myFinal;
    private static AudioClip finalSound;
    /// <summary>
    /// Storage keys, one per ChallengeListID entry in the same order. Each challenge record is
    /// saved and loaded under its key, and DISTANCE_LAND's key also serves as the first-run marker
    /// in CheckInitialSave.
    /// </summary>
    private static string[] challengeListStr = {"DISTANCE_LAND_CHALLENGE",
        "GREEN_FISH_CHALLENGE",
        "DISTANCE_SWIM_CHALLENGE",
        "BLUE_FISH_CHALLENGE",
        "TOTAL_DISTANCE_CHALLENGE",
        "USE_POWERUPS_CHALLENGE",
        "BIG_FISH_CHALLENGE",
        "GET_COINS_IN_LIFE_CHALLENGE",
        "PINK_FISH_CHALLENGE",
        "DESTROY_SMALL_CHALLENGE",
        "RED_FISH_CHALLENGE",
        "DESTROY_BIG_CHALLENGE",
        "DESTROY_JELLY_CHALLENGE",
        "FIND_RAINBOW_JELLY_CHALLENGE",
        "DESTROY_ORCA_CHALLENGE",
        "DESTROY_WITH_CANNON_CHALLENGE"
    };

    /// <summary>
    /// Indices into ControllerPropertySTR, whose strings are the storage keys for slot one's
    /// challenge, slot two's challenge and the rotation cursor.
    /// </summary>
    public enum PROPERTIES {
        BOX_ONE_ID,
        BOX_TWO_ID,
        LAST_USED_CHALLENGE
    };

    private static string[] ControllerPropertySTR = { "BOX_ONE_ID",
        "BOX_TWO_ID",
        "LAST_USED_CHALLENGE"};

    private struct Properties {
        public int BoxOneID;
        public int BoxTwoID;
        public int LastUsedVal;
    }

    /// <summary>
    /// The saved record of one challenge. Its live target is neededAmount + level *
    /// amountToAddPerLevel, and currentAmount is refreshed from the slot view only when progress is
    /// saved.
    /// </summary>
    public struct ChallengeListProperties {
        public int currentAmount;
        public int neededAmount;
        public int level;
        public int maxLevel;
        public int amountToAddPerLevel;
        public PrizeType myPrize;
        public int prizeAmount;
        public string titleText;
    }

    /// <summary>
    /// What one slot shows: live progress, kept between 0 and maxCount by the update methods; the
    /// target computed from the challenge's level; the prize sprite; and the title.
    /// </summary>
    public struct ChallengeListInfo {
        public int currentAmount;
        public int maxCount;
        public Sprite prizeImg;
        public string titleText;
    }

    /// <summary>
    /// Sized to two slots, matching BoxIDS.SIZE.
    /// </summary>
    private static ChallengeListInfo[] challengeListinfo = new ChallengeListInfo[(int)BoxIDS.SIZE];
    /// <summary>
    /// Indexed by (int)ChallengeListID and holds every challenge, shown or not, so a challenge
    /// keeps its level while it is out of rotation.
    /// </summary>
    private static ChallengeListProperties[] challengeList = new ChallengeListProperties[(int)ChallengeListID.SIZE];

    /// <summary>
    /// For each slot, the challengeList index it shows.
    /// </summary>
    private static int[] currentID = new int[(int)BoxIDS.SIZE];

    /// <summary>
    /// Rotation cursor: the challenge index most recently put into a slot. SetNewChallenge advances
    /// from it.
    /// </summary>
    private static int lastUsedID;

    void Awake() {
        // Set first so that the static SetNewChallenge has the sprites and Clicked has the sound.
        coin = myCoin;
        egg = myEgg;
        finalSound = myFinal;

        // Must run before the loads below, because on first run it writes the records and slot
        // keys that those loads read.
        CheckInitialSave();

        for (int i = 0; i < (int)ChallengeListID.SIZE; ++i) {
            // Titles come from the saved record, so a loaded challenge keeps the title that was
            // saved with its level.
            challengeList[i] = StoredData.GetChallengeList(challengeListStr[i]);
        }

        currentID[(int)BoxIDS.ONE] = StoredData.GetInt(ControllerPropertySTR[(int)PROPERTIES.BOX_ONE_ID]);
        currentID[(int)BoxIDS.TWO] = StoredData.GetInt(ControllerPropertySTR[(int)PROPERTIES.BOX_TWO_ID]);
        lastUsedID = StoredData.GetInt(ControllerPropertySTR[(int)PROPERTIES.LAST_USED_CHALLENGE]);

        for (int i = 0; i < (int)BoxIDS.SIZE; ++i) {
            // Slot progress resumes from the amount last saved into the challenge's record.
            challengeListinfo[i].currentAmount = challengeList[currentID[i]].currentAmount;
            // For example, DISTANCE_LAND at level 2 gives 1500 + 2 * 2500 = 6500.
            challengeListinfo[i].maxCount = challengeList[currentID[i]].neededAmount + challengeList[currentID[i]].level * challengeList[currentID[i]].amountToAddPerLevel;
            challengeListinfo[i].prizeImg = challengeList[currentID[i]].myPrize == PrizeType.COINS ? myCoin : myEgg;
            challengeListinfo[i].titleText = challengeList[currentID[i]].titleText;
        }

        // The method is invoked by name, so this string must match SaveProgress. The first save
        // comes ten seconds after Awake.
        InvokeRepeating("SaveProgress", SAVE_TIMER, SAVE_TIMER);
    }

    /// <summary>
    /// Seeds defaults only when no record exists under DISTANCE_LAND's key. Once that key is saved
    /// the whole block is skipped, so changing these numbers affects only players with no saved
    /// record.
    /// </summary>
    void CheckInitialSave() {
        if (!StoredData.GetExists(challengeListStr[(int)ChallengeListID.DISTANCE_LAND])) {
            //DISTANCE_LAND
            challengeList[(int)ChallengeListID.DISTANCE_LAND].currentAmount = 0;
            // Each entry sets a base target, a growth per level and a level cap. DISTANCE_LAND
            // targets 1500, then 4000, and so on up to 1500 + 7 * 2500 = 19000 at level 7.
            challengeList[(int)ChallengeListID.DISTANCE_LAND].neededAmount = 1500;
            challengeList[(int)ChallengeListID.DISTANCE_LAND].level = 0;
            challengeList[(int)ChallengeListID.DISTANCE_LAND].maxLevel = 7;
            challengeList[(int)ChallengeListID.DISTANCE_LAND].amountToAddPerLevel = 2500;
            challengeList[(int)ChallengeListID.DISTANCE_LAND].myPrize = PrizeType.COINS;
            challengeList[(int)ChallengeListID.DISTANCE_LAND].prizeAmount = 250;

            //GREEN_FISH
            challengeList[(int)ChallengeListID.GREEN_FISH].currentAmount = 0;
            challengeList[(int)ChallengeListID.GREEN_FISH].neededAmount = 40;
            challengeList[(int)ChallengeListID.GREEN_FISH].level = 0;
            challengeList[(int)ChallengeListID.GREEN_FISH].maxLevel = 8;
            challengeList[(int)ChallengeListID.GREEN_FISH].amountToAddPerLevel = 20;
            challengeList[(int)ChallengeListID.GREEN_FISH].myPrize = PrizeType.COINS;
            challengeList[(int)ChallengeListID.GREEN_FISH].prizeAmount = 300;

            //DISTANCE_SWIM
            challengeList[(int)ChallengeListID.DISTANCE_SWIM].currentAmount = 0;
            challengeList[(int)ChallengeListID.DISTANCE_SWIM].neededAmount = 2500;
            challengeList[(int)ChallengeListID.DISTANCE_SWIM].amountToAddPerLevel = 3000;
            challengeList[(int)ChallengeListID.DISTANCE_SWIM].level = 0;
            challengeList[(int)ChallengeListID.DISTANCE_SWIM].maxLevel = 6;
            challengeList[(int)ChallengeListID.DISTANCE_SWIM].myPrize = PrizeType.COINS;
            challengeList[(int)ChallengeListID.DISTANCE_SWIM].prizeAmount = 300;

            //BLUE_FISH
            challengeList[(int)ChallengeListID.BLUE_FISH].currentAmount = 0;
            challengeList[(int)ChallengeListID.BLUE_FISH].neededAmount = 40;
            challengeList[(int)ChallengeListID.BLUE_FISH].level = 0;
            challengeList[(int)ChallengeListID.BLUE_FISH].maxLevel = 8;
            challengeList[(int)ChallengeListID.BLUE_FISH].amountToAddPerLevel = 20;
            challengeList[(int)ChallengeListID.BLUE_FISH].myPrize = PrizeType.COINS;
            challengeList[(int)ChallengeListID.BLUE_FISH].prizeAmount = 300;

            //TOTAL_DISTANCE
            challengeList[(int)ChallengeListID.TOTAL_DISTANCE].currentAmount = 0;
            challengeList[(int)ChallengeListID.TOTAL_DISTANCE].neededAmount = 3000;
            challengeList[(int)ChallengeListID.TOTAL_DISTANCE].level = 0;
            challengeList[(int)ChallengeListID.TOTAL_DISTANCE].maxLevel = 6;
            challengeList[(int)ChallengeListID.TOTAL_DISTANCE].amountToAddPerLevel = 2000;
            challengeList[(int)ChallengeListID.TOTAL_DISTANCE].myPrize = PrizeType.EGG;
            challengeList[(int)ChallengeListID.TOTAL_DISTANCE].prizeAmount = 1;

            //USE_POWERUPS
            challengeList[(int)ChallengeListID.USE_POWERUPS].currentAmount = 0;
            challengeList[(int)ChallengeListID.USE_POWERUPS].neededAmount = 35;
            challengeList[(int)ChallengeListID.USE_POWERUPS].level = 0;
            challengeList[(int)ChallengeListID.USE_POWERUPS].maxLevel = 8;
            challengeList[(int)ChallengeListID.USE_POWERUPS].amountToAddPerLevel = 35;
            challengeList[(int)ChallengeListID.USE_POWERUPS].myPrize = PrizeType.COINS;
            challengeList[(int)ChallengeListID.USE_POWERUPS].prizeAmount = 350;

            //BIG_FISH
            challengeList[(int)ChallengeListID.BIG_FISH].currentAmount = 0;
            challengeList[(int)ChallengeListID.BIG_FISH].neededAmount = 40;
            challengeList[(int)ChallengeListID.BIG_FISH].level = 0;
            challengeList[(int)ChallengeListID.BIG_FISH].maxLevel = 8;
            challengeList[(int)ChallengeListID.BIG_FISH].amountToAddPerLevel = 20;
            challengeList[(int)ChallengeListID.BIG_FISH].myPrize = PrizeType.COINS;
            challengeList[(int)ChallengeListID.BIG_FISH].prizeAmount = 350;

            //GET_COINS_IN_LIFE
            challengeList[(int)ChallengeListID.GET_COINS_IN_LIFE].currentAmount = 0;
            challengeList[(int)ChallengeListID.GET_COINS_IN_LIFE].neededAmount = 600;
            challengeList[(int)ChallengeListID.GET_COINS_IN_LIFE].amountToAddPerLevel = 200;
            challengeList[(int)ChallengeListID.GET_COINS_IN_LIFE].level = 0;
            challengeList[(int)ChallengeListID.GET_COINS_IN_LIFE].maxLevel = 6;
            challengeList[(int)ChallengeListID.GET_COINS_IN_LIFE].myPrize = PrizeType.COINS;
            challengeList[(int)ChallengeListID.GET_COINS_IN_LIFE].prizeAmount = 400;

            //PINK_FISH
            challengeList[(int)ChallengeListID.PINK_FISH].currentAmount = 0;
            challengeList[(int)ChallengeListID.PINK_FISH].neededAmount = 40;
            challengeList[(int)ChallengeListID.PINK_FISH].level = 0;
            challengeList[(int)ChallengeListID.PINK_FISH].maxLevel = 8;
            challengeList[(int)ChallengeListID.PINK_FISH].amountToAddPerLevel = 20;
            challengeList[(int)ChallengeListID.PINK_FISH].myPrize = PrizeType.COINS;
            challengeList[(int)ChallengeListID.PINK_FISH].prizeAmount = 350;

            //DESTROY_SMALL
            challengeList[(int)ChallengeListID.DESTROY_SMALL].currentAmount = 0;
            challengeList[(int)ChallengeListID.DESTROY_SMALL].neededAmount = 40;
            challengeList[(int)ChallengeListID.DESTROY_SMALL].level = 0;
            challengeList[(int)ChallengeListID.DESTROY_SMALL].maxLevel = 8;
            challengeList[(int)ChallengeListID.DESTROY_SMALL].amountToAddPerLevel = 40;
            challengeList[(int)ChallengeListID.DESTROY_SMALL].myPrize = PrizeType.EGG;
            challengeList[(int)ChallengeListID.DESTROY_SMALL].prizeAmount = 1;


            //RED_FISH
            challengeList[(int)ChallengeListID.RED_FISH].currentAmount = 0;
            challengeList[(int)ChallengeListID.RED_FISH].neededAmount = 40;
            challengeList[(int)ChallengeListID.RED_FISH].level = 0;
            challengeList[(int)ChallengeListID.RED_FISH].maxLevel = 8;
            challengeList[(int)ChallengeListID.RED_FISH].amountToAddPerLevel = 20;
            challengeList[(int)ChallengeListID.RED_FISH].myPrize = PrizeType.COINS;
            challengeList[(int)ChallengeListID.RED_FISH].prizeAmount = 350;

            //DESTROY_BIG
            challengeList[(int)ChallengeListID.DESTROY_BIG].currentAmount = 0;
            challengeList[(int)ChallengeListID.DESTROY_BIG].neededAmount = 40;
            challengeList[(int)ChallengeListID.DESTROY_BIG].level = 0;
            challengeList[(int)ChallengeListID.DESTROY_BIG].maxLevel = 6;
            challengeList[(int)ChallengeListID.DESTROY_BIG].amountToAddPerLevel = 40;
            challengeList[(int)ChallengeListID.DESTROY_BIG].myPrize = PrizeType.EGG;
            challengeList[(int)ChallengeListID.DESTROY_BIG].prizeAmount = 1;

            //DESTROY_JELLY
            challengeList[(int)ChallengeListID.DESTROY_JELLY].currentAmount = 0;
            challengeList[(int)ChallengeListID.DESTROY_JELLY].neededAmount = 40;
            challengeList[(int)ChallengeListID.DESTROY_JELLY].level = 0;
            challengeList[(int)ChallengeListID.DESTROY_JELLY].maxLevel = 6;
            challengeList[(int)ChallengeListID.DESTROY_JELLY].amountToAddPerLevel = 40;
            challengeList[(int)ChallengeListID.DESTROY_JELLY].myPrize = PrizeType.EGG;
            challengeList[(int)ChallengeListID.DESTROY_JELLY].prizeAmount = 1;

            //FIND_RAINBOW_JELLY
            challengeList[(int)ChallengeListID.FIND_RAINBOW_JELLY].currentAmount = 0;
            challengeList[(int)ChallengeListID.FIND_RAINBOW_JELLY].neededAmount = 36;
            challengeList[(int)ChallengeListID.FIND_RAINBOW_JELLY].level = 0;
            challengeList[(int)ChallengeListID.FIND_RAINBOW_JELLY].maxLevel = 6;
            challengeList[(int)ChallengeListID.FIND_RAINBOW_JELLY].amountToAddPerLevel = 30;
            challengeList[(int)ChallengeListID.FIND_RAINBOW_JELLY].myPrize = PrizeType.EGG;
            challengeList[(int)ChallengeListID.FIND_RAINBOW_JELLY].prizeAmount = 1;

            //DESTROY_ORCA
            challengeList[(int)ChallengeListID.DESTROY_ORCA].currentAmount = 0;
            challengeList[(int)ChallengeListID.DESTROY_ORCA].neededAmount = 20;
            challengeList[(int)ChallengeListID.DESTROY_ORCA].level = 0;
            challengeList[(int)ChallengeListID.DESTROY_ORCA].maxLevel = 6;
            challengeList[(int)ChallengeListID.DESTROY_ORCA].amountToAddPerLevel = 20;
            challengeList[(int)ChallengeListID.DESTROY_ORCA].myPrize = PrizeType.EGG;
            challengeList[(int)ChallengeListID.DESTROY_ORCA].prizeAmount = 1;

            //DESTROY_WITH_CANNON
            challengeList[(int)ChallengeListID.DESTROY_WITH_CANNON].currentAmount = 0;
            challengeList[(int)ChallengeListID.DESTROY_WITH_CANNON].neededAmount = 100;
            challengeList[(int)ChallengeListID.DESTROY_WITH_CANNON].level = 0;
            challengeList[(int)ChallengeListID.DESTROY_WITH_CANNON].maxLevel = 6;
            challengeList[(int)ChallengeListID.DESTROY_WITH_CANNON].amountToAddPerLevel = 50;
            challengeList[(int)ChallengeListID.DESTROY_WITH_CANNON].myPrize = PrizeType.EGG;
            challengeList[(int)ChallengeListID.DESTROY_WITH_CANNON].prizeAmount = 2;

            // Titles embed the computed target, so they are built after the numbers above and
            // before the records are saved.
            SetTitles();

            for (int i = 0; i < (int)ChallengeListID.SIZE; ++i) {
                StoredData.SaveData(challengeListStr[i], challengeList[i]);
            }

            // Slot one starts on DISTANCE_LAND (0) and slot two on GREEN_FISH (1). The cursor
            // starts at 1, so the first rotation picks index 2.
            StoredData.SaveData(ControllerPropertySTR[(int)PROPERTIES.BOX_ONE_ID], 0);
            StoredData.SaveData(ControllerPropertySTR[(int)PROPERTIES.BOX_TWO_ID], 1);
            StoredData.SaveData(ControllerPropertySTR[(int)PROPERTIES.LAST_USED_CHALLENGE], 1);
        }
    }

    /// <summary>
    /// Rebuilds every title from its challenge's current level, using the same neededAmount + level
    /// * amountToAddPerLevel as maxCount; GREEN_FISH at level 1 reads "Eat 60 Green fishies". Call
    /// it after any level change and before a title is copied into a slot.
    /// </summary>
    private static void SetTitles() {
        challengeList[(int)ChallengeListID.DISTANCE_LAND].titleText = "Run a distance of " + (challengeList[(int)ChallengeListID.DISTANCE_LAND].neededAmount + challengeList[(int)ChallengeListID.DISTANCE_LAND].level * challengeList[(int)ChallengeListID.DISTANCE_LAND].amountToAddPerLevel);
        challengeList[(int)ChallengeListID.GREEN_FISH].titleText = "Eat " + (challengeList[(int)ChallengeListID.GREEN_FISH].neededAmount + challengeList[(int)ChallengeListID.GREEN_FISH].amountToAddPerLevel * challengeList[(int)ChallengeListID.GREEN_FISH].level) + " Green fishies";
        challengeList[(int)ChallengeListID.DISTANCE_SWIM].titleText = "Swim a distance of " + (challengeList[(int)ChallengeListID.DISTANCE_SWIM].neededAmount + challengeList[(int)ChallengeListID.DISTANCE_SWIM].amountToAddPerLevel * challengeList[(int)ChallengeListID.DISTANCE_SWIM].level);
        challengeList[(int)ChallengeListID.BLUE_FISH].titleText = "Eat " + (challengeList[(int)ChallengeListID.BLUE_FISH].neededAmount + challengeList[(int)ChallengeListID.BLUE_FISH].amountToAddPerLevel * challengeList[(int)ChallengeListID.BLUE_FISH].level) + " small Blue fishies";
        challengeList[(int)ChallengeListID.TOTAL_DISTANCE].titleText = "Reach " + (challengeList[(int)ChallengeListID.TOTAL_DISTANCE].neededAmount + challengeList[(int)ChallengeListID.TOTAL_DISTANCE].amountToAddPerLevel * challengeList[(int)ChallengeListID.TOTAL_DISTANCE].level) + " in one game";
        challengeList[(int)ChallengeListID.USE_POWERUPS].titleText = "Use " + (challengeList[(int)ChallengeListID.USE_POWERUPS].neededAmount + challengeList[(int)ChallengeListID.USE_POWERUPS].amountToAddPerLevel * challengeList[(int)ChallengeListID.USE_POWERUPS].level) + " powerups!";
        challengeList[(int)ChallengeListID.BIG_FISH].titleText = "Eat " + (challengeList[(int)ChallengeListID.BIG_FISH].neededAmount + challengeList[(int)ChallengeListID.BIG_FISH].amountToAddPerLevel * challengeList[(int)ChallengeListID.BIG_FISH].level) + " big Blue fishies";
        challengeList[(int)ChallengeListID.GET_COINS_IN_LIFE].titleText = "Collect " + (challengeList[(int)ChallengeListID.GET_COINS_IN_LIFE].neededAmount + challengeList[(int)ChallengeListID.GET_COINS_IN_LIFE].amountToAddPerLevel * challengeList[(int)ChallengeListID.GET_COINS_IN_LIFE].level) + " coins in a game";
        challengeList[(int)ChallengeListID.PINK_FISH].titleText = "Eat " + (challengeList[(int)ChallengeListID.PINK_FISH].neededAmount + challengeList[(int)ChallengeListID.PINK_FISH].amountToAddPerLevel * challengeList[(int)ChallengeListID.PINK_FISH].level) + " pink fishies";
        challengeList[(int)ChallengeListID.DESTROY_SMALL].titleText = "Destroy " + (challengeList[(int)ChallengeListID.DESTROY_SMALL].neededAmount + challengeList[(int)ChallengeListID.DESTROY_SMALL].amountToAddPerLevel * challengeList[(int)ChallengeListID.DESTROY_SMALL].level) + " small obstacles";
        challengeList[(int)ChallengeListID.RED_FISH].titleText = "Eat " + (challengeList[(int)ChallengeListID.RED_FISH].neededAmount + challengeList[(int)ChallengeListID.RED_FISH].amountToAddPerLevel * challengeList[(int)ChallengeListID.RED_FISH].level) + " Red fishies";
        challengeList[(int)ChallengeListID.DESTROY_BIG].titleText = "Destroy " + (challengeList[(int)ChallengeListID.DESTROY_BIG].neededAmount + challengeList[(int)ChallengeListID.DESTROY_BIG].amountToAddPerLevel * challengeList[(int)ChallengeListID.DESTROY_BIG].level) + " big obstacles";
        challengeList[(int)ChallengeListID.DESTROY_JELLY].titleText = "Destroy " + (challengeList[(int)ChallengeListID.DESTROY_JELLY].neededAmount + challengeList[(int)ChallengeListID.DESTROY_JELLY].amountToAddPerLevel * challengeList[(int)ChallengeListID.DESTROY_JELLY].level) + " jellyfish";
        challengeList[(int)ChallengeListID.FIND_RAINBOW_JELLY].titleText = "Find " + (challengeList[(int)ChallengeListID.FIND_RAINBOW_JELLY].neededAmount + challengeList[(int)ChallengeListID.FIND_RAINBOW_JELLY].amountToAddPerLevel * challengeList[(int)ChallengeListID.FIND_RAINBOW_JELLY].level) + " rainbow jellyfish";
        challengeList[(int)ChallengeListID.DESTROY_ORCA].titleText = "Destroy " + (challengeList[(int)ChallengeListID.DESTROY_ORCA].neededAmount + challengeList[(int)ChallengeListID.DESTROY_ORCA].amountToAddPerLevel * challengeList[(int)ChallengeListID.DESTROY_ORCA].level) + " orcas";
        challengeList[(int)ChallengeListID.DESTROY_WITH_CANNON].titleText = "Destroy " + (challengeList[(int)ChallengeListID.DESTROY_WITH_CANNON].neededAmount + challengeList[(int)ChallengeListID.DESTROY_WITH_CANNON].amountToAddPerLevel * challengeList[(int)ChallengeListID.DESTROY_WITH_CANNON].level) + " obstacles with a cannon";
    }

    /// <summary>
    /// Returns a copy of the slot's struct, so changes made by the caller don't reach the stored
    /// view.
    /// </summary>
    public static ChallengeListInfo GetMyInfo(BoxIDS id) {
        return challengeListinfo[(int)id];
    }
    /// <summary>
    /// Pays out the slot only when its progress equals its target, then rotates it. Returns the
    /// prize text, or null when the challenge is not finished.
    /// </summary>
    public static string Clicked(BoxIDS id) {
        ChallengeListInfo slotInfo = challengeListinfo[(int)id];

        string myPrizeText = null;

        // The update methods clamp progress to maxCount, so equality means the challenge is
        // complete.
        if (slotInfo.currentAmount == slotInfo.maxCount) {
            AudioController.PlayOneShot(finalSound);
            int prizeAmount = 0;
            // Coin prizes grow with the level before SetNewChallenge raises it; GREEN_FISH at
            // level 3 pays 300 + 300 * 3 = 1200.
            prizeAmount = challengeList[currentID[(int)id]].prizeAmount + challengeList[currentID[(int)id]].prizeAmount * challengeList[currentID[(int)id]].level;
            if (challengeList[currentID[(int)id]].myPrize == PrizeType.COINS) {
                GameController.AddCoins(prizeAmount);
                myPrizeText = "+" + prizeAmount + " coins!";
            }
            else {
                // Egg prizes ignore level, so DESTROY_WITH_CANNON always gives 2.
                prizeAmount = challengeList[currentID[(int)id]].prizeAmount;
                GameController.AddEggs(prizeAmount);
                myPrizeText = "+" + prizeAmount + " egg!";
            }

            // Runs after the prize is computed, since it raises the level that the coin formula
            // reads.
            SetNewChallenge(id);
        }

        return myPrizeText;
    }

    /// <summary>
    /// Levels up the finished challenge and saves it. Then it puts the next challenge in rotation
    /// into the slot and saves the slot key and the cursor.
    /// </summary>
    private static void SetNewChallenge(BoxIDS id) {
        // At maxLevel the level stays put, so the challenge repeats at its top target.
        if (challengeList[currentID[(int)id]].level < challengeList[currentID[(int)id]].maxLevel)
            challengeList[currentID[(int)id]].level++;

        // Cleared so that the record, saved next, holds zero progress for when this challenge
        // comes back.
        challengeList[currentID[(int)id]].currentAmount = 0;

        // Refreshes the finished challenge's title to its new target before its record is saved.
        SetTitles();
        StoredData.SaveData(challengeListStr[currentID[(int)id]], challengeList[currentID[(int)id]]);

        // Wraps after the last enum entry. This relies on DESTROY_WITH_CANNON staying last. The
        // goal already shown in the other slot is passed over. The level and target it loads
        // come from challengeList, but its progress starts at zero.
        do {
            if (lastUsedID == (int)ChallengeListID.DESTROY_WITH_CANNON) {
                lastUsedID = (int)ChallengeListID.DISTANCE_LAND;
            }
            else {
                lastUsedID++;
            }
        } while (lastUsedID == currentID[1 - (int)id]);
        // In the loop, 1 - id reads the other slot's index: slot 0 checks slot 1 and slot 1 checks
        // slot 0. For example, with the cursor at 15 and the other slot on 0, the cursor wraps to
        // 0, is passed over, and lands on 1.
        currentID[(int)id] = lastUsedID;

        challengeListinfo[(int)id].currentAmount = 0;
        // The target uses the incoming challenge's saved level, so a challenge finished before
        // comes back at its raised target.
        challengeListinfo[(int)id].maxCount = challengeList[currentID[(int)id]].neededAmount + challengeList[currentID[(int)id]].level * challengeList[currentID[(int)id]].amountToAddPerLevel;
        // Uses the static sprites, since this static method can't reach the instance fields.
        challengeListinfo[(int)id].prizeImg = challengeList[currentID[(int)id]].myPrize == PrizeType.COINS ? coin : egg;
        challengeListinfo[(int)id].titleText = challengeList[currentID[(int)id]].titleText;

        // Picks slot one's or slot two's key from the slot id, so a restart reloads the new
        // assignment.
        StoredData.SaveData(ControllerPropertySTR[id == BoxIDS.ONE ? (int)PROPERTIES.BOX_ONE_ID : (int)PROPERTIES.BOX_TWO_ID], currentID[(int)id]);
        // The cursor is saved too, so rotation resumes from the same point after a restart.
        StoredData.SaveData(ControllerPropertySTR[(int)PROPERTIES.LAST_USED_CHALLENGE], lastUsedID);
    }

    /// <summary>
    /// Copies both slots' live progress into their records and saves them, the same way
    /// SaveProgress does, so progress made since the last ten-second save is kept on quit.
    /// </summary>
    private void OnApplicationQuit() {
        challengeList[currentID[(int)BoxIDS.ONE]].currentAmount = challengeListinfo[(int)BoxIDS.ONE].currentAmount;
        challengeList[currentID[(int)BoxIDS.TWO]].currentAmount = challengeListinfo[(int)BoxIDS.TWO].currentAmount;

        StoredData.SaveData(challengeListStr[currentID[(int)BoxIDS.ONE]], challengeList[currentID[(int)BoxIDS.ONE]]);
        StoredData.SaveData(challengeListStr[currentID[(int)BoxIDS.TWO]], challengeList[currentID[(int)BoxIDS.TWO]]);
    }

    /// <summary>
    /// Adds val to progress only when the challenge is shown in a slot; otherwise nothing changes.
    /// Progress is clamped to 0..maxCount, so 30 + 15 against a target of 40 gives 40, and a
    /// negative val can lower progress but not below 0.
    /// </summary>
    public static void IncreaseWithID(ChallengeListID id, int val) {
        for (int i = 0; i < (int)BoxIDS.SIZE; ++i) {
            // Stopping at the first match is enough, because rotation keeps the two slots on
            // different challenges.
            if ((int)id == currentID[i]) {
                challengeListinfo[i].currentAmount = Mathf.Clamp(challengeListinfo[i].currentAmount + val, 0, challengeListinfo[i].maxCount);
                return;
            }
        }
    }

    /// <summary>
    /// Treats val as a high-water mark: the clamp's lower bound is the current amount, so val can
    /// only raise progress. With current 500 and target 600, val 300 leaves 500 and val 700 gives
    /// 600.
    /// </summary>
    public static void SetWithID(ChallengeListID id, int val) {
        for (int i = 0; i < (int)BoxIDS.SIZE; ++i) {
            if ((int)id == currentID[i]) {
                challengeListinfo[i].currentAmount = Mathf.Clamp(val, challengeListinfo[i].currentAmount, challengeListinfo[i].maxCount);
                return;
            }
        }
    }
    /// <summary>
    /// Called by the InvokeRepeating set up in Awake. It moves each slot's live progress into its
    /// challenge record and saves that record.
    /// </summary>
    private void SaveProgress() {
        for (int i = 0; i < (int)BoxIDS.SIZE; ++i) {
            challengeList[currentID[i]].currentAmount = challengeListinfo[i].currentAmount;
            StoredData.SaveData(challengeListStr[currentID[i]], challengeList[currentID[i]]);
        }
    }
}
