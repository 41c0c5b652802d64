/*
 * Keeps the catalogue of penguin cosmetics in four slots (hat, body, feet, cape) and the item
 * equipped in each slot. Each slot has an enum whose values index parallel arrays: storage keys,
 * display names, prices and, on the scene instance, sprites. Each key array holds one extra entry
 * at index SIZE that stores the equipped index instead of an unlock flag. Awake seeds the equipped
 * keys on first run, loads them into static fields and fills the price tables, so the static
 * getters and purchases depend on Awake having run. PurchaseRandom picks locked items across slots
 * and passes them to GoldPurchaseController at price 0.
 */
using UnityEngine;

public class PenguinItemPurchase : MonoBehaviour {

    private SkinController penguinSkins;

    /// <summary>
    /// Number of slots PurchaseRandom chooses among; values 0 to 3 map to hat, body, feet and cape
    /// in that order.
    /// </summary>
    private const int TYPES_OF_CLOTHES = 4;

    /// <summary>
    /// Filled in Awake with one price per HatTypes value below SIZE and null until an instance has
    /// awoken, so GetPrice and the one-argument PurchaseItem cannot be used before then. The same
    /// holds for the other three price tables.
    /// </summary>
    public static int[] Hat_Prices;
    /// <summary>
    /// Indexed by HatTypes value. UnlockRandomHat reads it from whichever instance FindObjectOfType
    /// returns, so the array order must match the enum. The same rule applies to bodySprites,
    /// capeSprites and feetSprites.
    /// </summary>
    public Sprite[] hatSprites;
    public static int[] Body_Prices;
    public Sprite[] bodySprites;
    public static int[] Cape_Prices;
    public Sprite[] capeSprites;
    public static int[] Feet_Prices;
    public Sprite[] feetSprites;

    /// <summary>
    /// One storage key per HatTypes value in enum order. The last entry sits at index HatTypes.SIZE
    /// and holds the equipped hat index, so a new hat's key goes before it.
    /// </summary>
    private static string[] HatKeys = new string[]
    {
        "Sombrero_Hat",
        "TopHat_Hat",
        "Helicopter_Hat",
        "Beannie_Aqua_Hat",
        "AfroRainbow_Hat",
        "Army_Hat",
        "Ball_Cap_1",
        "Ball_Cap_2",
        "Cat_Ears",
        "Chinese_Hat",
        "Elf_Hat",
        "Fish_Hat",
        "Medieval_Open_Hat",
        "Medieval_Closed_Hat",
        "Prison_Hat",
        "Red_Ranger_Hat",
        "Ribbon_Hat",
        "Samurai_Hat",
        "Santa_Hat",
        "Shark_Hat",
        "TRex_Hat",
        "Visor",

        "Active_Hat"
    };

    /// <summary>
    /// Display names in HatTypes order with no active entry, so only values below SIZE are valid
    /// for GetName.
    /// </summary>
    public static string[] HatNames = new string[]
    {
        "Sombrero",
        "Fancy Top Hat",
        "Helicopter Hat",
        "Aqua Beanie",
        "Rainbow Afro",
        "Army Helmet",
        "Ball Cap",
        "Ball Cap",
        "Cat Ears",
        "Straw Hat",
        "Elf Hat",
        "Clown Fish Hat",
        "Medieval Helmet Opened",
        "Medieval Helmet Closed",
        "Prison Cap",
        "Red Ranger Helmet",
        "Pink Ribbon",
        "Kabuto",
        "Santa Hat",
        "Sharkie",
        "T-Rex Helmet",
        "Visor"
    };

    /// <summary>
    /// Equipped hat index, or NO_ITEM when none; loaded in Awake and kept in step with storage by
    /// ChangeSkin.
    /// </summary>
    public static int activeHead = -1;

    /// <summary>
    /// Same layout as HatKeys: one key per BodyTypes value, then the equipped-body key at index
    /// BodyTypes.SIZE.
    /// </summary>
    private static string[] BodyKeys = new string[]
    {
        "Skin_Anime",
        "Skin_BlueDress",
        "Skin_Clown",
        "Skin_ElfOutfit",
        "Skin_FireFighter",
        "Skin_JediOrder",
        "Skin_Jersey",
        "Skin_Karate",
        "Skin_Kimono",
        "Skin_MedievalArmor",
        "Skin_MilitaryOutfit",
        "Skin_PinkDress",
        "Skin_Poncho",
        "Skin_Prison",
        "Skin_PurpleDress",
        "Skin_RedRangerOutfit",
        "Skin_RedDress",
        "Skin_SamuraiOutfit",
        "Skin_SantaClaus",
        "Skin_SharkOutfit",
        "Skin_TRexOutfit",
        "Skin_Tuxedo",
        "Skin_YellowDress",

        "Active_Body"
    };

    public static string[] BodyNames = new string[]
    {
        "Anime Costume",
        "Blue Dress",
        "Clown Outfit",
        "Elf Outfit",
        "Firefighter",
        "Jedi Knight",
        "Jersey",
        "Karategi",
        "Kimono",
        "Medieval Armor",
        "Military Outfit",
        "Pink Dress",
        "Poncho",
        "Prison Uniform",
        "Purple Dress",
        "Red Ranger Outfit",
        "Red Dress",
        "Samurai Costume",
        "Santa Claus Outfit",
        "Shark Outfit",
        "T-Rex!!!",
        "Tuxedo",
        "Yellow Dress"
    };

    public static int activeBody = -1;

    /// <summary>
    /// Same layout as HatKeys: six cape keys, then the equipped-cape key at index CapeTypes.SIZE,
    /// which is 6.
    /// </summary>
    private static string[] CapeKeys = new string[]
    {
        "Cape_Red",
        "Cape_Yellow",
        "Cape_Blue",
        "Cape_Green",
        "Cape_Pink",
        "Cape_Orange",

        "Active_Cape"
    };

    public static string[] CapeNames = new string[]
    {
        "Red Cape",
        "Yellow Cape",
        "Blue Cape",
        "Green Cape",
        "Pink Cape",
        "Orange Cape"
    };

    public static int activeCape = -1;

    /// <summary>
    /// Same layout as HatKeys: fourteen feet keys, then the equipped-feet key at index
    /// FeetTypes.SIZE, which is 14.
    /// </summary>
    private static string[] FeetKeys = new string[]
    {
        "Skin_Shoe_AnimeCosplay",
        "Skin_Shoe_Clown",
        "Skin_Shoe_DressShoes",
        "Skin_Shoe_Heels",
        "Skin_Shoe_Medieval",
        "Skin_Shoe_Ranger",
        "Skin_Shoe_Suba",
        "Skin_Shoe_Slippers",
        "Skin_Shoe_BlueSneakers",
        "Skin_Shoe_BrownSneakers",
        "Skin_Shoe_GreenSneakers",
        "Skin_Shoe_OrangeSneakers",
        "Skin_Shoe_PinkSneakers",
        "Skin_Shoe_TRex",

        "Active_Feet"
    };

    public static string[] FeetNames = new string[]
    {
        "Red boots",
        "Clown shoes",
        "Fancy dress shoes",
        "Heels",
        "Sabaton",
        "Ranger shoes",
        "Diving Flippers",
        "Slippers",
        "Blue Sneakers",
        "Brown Sneakers",
        "Green Sneakers",
        "Orange Sneakers",
        "Pink Sneakers",
        "T-Rex Feet"
    };

    public static int activeFeet = -1;

    /// <summary>
    /// SIZE counts the real items and also indexes the active key in HatKeys. NONE is what
    /// ChangeSkin takes to unequip. New hats must go before SIZE.
    /// </summary>
    public enum HatTypes
    {
        P_HAT_SOMBRERO,
        P_HAT_TOPHAT,
        P_HAT_HELICOPTER_COLORFULL,
        P_HAT_BEANNIE_AQUA,
        P_HAT_AFRO_RAINBOW,
        P_HAT_ARMY,
        P_HAT_BALLCAP1,
        P_HAT_BALLCAP2,
        P_HAT_CATEARS,
        P_HAT_CHINESE,
        P_HAT_ELF,
        P_HAT_FISH,
        P_HAT_MEDIEVAL_OPEN,
        P_HAT_MEDIEVAL_CLOSED,
        P_HAT_PRISON,
        P_HAT_REDRANGER,
        P_HAT_RIBBON,
        P_HAT_SAMURAI,
        P_HAT_SANTA,
        P_HAT_SHARK,
        P_HAT_TREX,
        P_HAT_VISOR,

        /// <summary>
        /// Here SIZE is 22, the number of hats above it. It sizes Hat_Prices and the locked-hat
        /// buffer in UnlockRandomHat.
        /// </summary>
        SIZE,
        HAT_ACTIVE,
        NONE
    }

    /// <summary>
    /// Same scheme as HatTypes: SIZE counts the outfits and indexes the equipped key in BodyKeys,
    /// and NONE unequips in ChangeSkin.
    /// </summary>
    public enum BodyTypes
    {
        P_OUTFIT_ANIME,
        P_OUTFIT_BLUE_DRESS,
        P_OUTFIT_CLOWN,
        P_OUTFIT_ELF,
        P_OUTFIT_FIREFIGHTER,
        P_OUTFIT_JEDI,
        P_OUTFIT_JERSEY,
        P_OUTFIT_KARATE,
        P_OUTFIT_KIMONO,
        P_OUTFIT_MEDIEVAL,
        P_OUTFIT_MILITARY,
        P_OUTFIT_PINKDRESS,
        P_OUTFIT_PONCHO,
        P_OUTFIT_PRISON,
        P_OUTFIT_PURPLEDRESS,
        P_OUTFIT_REDRANGER,
        P_OUTFIT_REDDRESS,
        P_OUTFIT_SAMURAI,
        P_OUTFIT_SANTACLAUS,
        P_OUTFIT_SHARK,
        P_OUTFIT_TREX,
        P_OUTFIT_TUXEDO,
        P_OUTFIT_YELLOWDRESS,

        SIZE,
        BODY_ACTIVE,
        NONE
    }

    public enum CapeTypes
    {
        P_CAPE_RED,
        P_CAPE_YELLOW,
        P_CAPE_BLUE,
        P_CAPE_GREEN,
        P_CAPE_PINK,
        P_CAPE_ORANGE,

        SIZE,
        CAPE_ACTIVE,
        NONE
    }

    public enum FeetTypes
    {
        P_SHOE_ANIME,
        P_SHOE_CLOWN,
        P_SHOE_DRESS,
        P_SHOE_HEEL,
        P_SHOE_MEDIEVAL,
        P_SHOE_RANGER,
        P_SHOE_SCUBA,
        P_SHOE_SLIPPERS,
        P_SHOE_BLUESNEAKERS,
        P_SHOE_BROWNSNEAKERS,
        P_SHOE_GREENSNEAKERS,
        P_SHOE_ORANGESNEAKER,
        P_SHOE_PINKSNEAKER,
        P_SHOE_TREX,

        SIZE,
        FEET_ACTIVE,
        NONE
    }

    /// <summary>
    /// Stored as the equipped index when a slot is empty; -1 lies outside every enum's item range,
    /// so it never matches a real item in ChangeSkin.
    /// </summary>
    public const int NO_ITEM = -1;

    /// <summary>
    /// A missing equipped-hat key marks a first run, and all four equipped keys are then written as
    /// NO_ITEM so the GetInt reads below find a value. Prices are rebuilt on every Awake, and
    /// because the tables are static, all instances share them.
    /// </summary>
    void Awake()
    {
        // Only the hat key is tested. The four keys are written together, so its presence is taken
        // to mean the other three exist too.
        if (!StoredData.GetExists(HatKeys[(int)HatTypes.SIZE]))
        {
            //Hats
            StoredData.SaveData(HatKeys[(int)HatTypes.SIZE], NO_ITEM);

            //Cloths
            StoredData.SaveData(BodyKeys[(int)BodyTypes.SIZE], NO_ITEM);

            //Shoes
            StoredData.SaveData(FeetKeys[(int)FeetTypes.SIZE], NO_ITEM);

            //Cape
            StoredData.SaveData(CapeKeys[(int)CapeTypes.SIZE], NO_ITEM);
        }
        // Loads the equipped indices into the static fields that ChangeSkin compares against.
        activeHead = StoredData.GetInt(HatKeys[(int)HatTypes.SIZE]);
        activeBody = StoredData.GetInt(BodyKeys[(int)BodyTypes.SIZE]);
        activeFeet = StoredData.GetInt(FeetKeys[(int)FeetTypes.SIZE]);
        activeCape = StoredData.GetInt(CapeKeys[(int)CapeTypes.SIZE]);

        // Each table is sized by its enum's SIZE. An item added to an enum without an assignment
        // below keeps price 0.
        Hat_Prices = new int[(int)HatTypes.SIZE];
        Body_Prices = new int[(int)BodyTypes.SIZE];
        Feet_Prices = new int[(int)FeetTypes.SIZE];
        Cape_Prices = new int[(int)CapeTypes.SIZE];

        //PENGUINS
        // HATS
        Hat_Prices[(int)HatTypes.P_HAT_SOMBRERO] = 18000;
        Hat_Prices[(int)HatTypes.P_HAT_TOPHAT] = 18000;
        // Assignments go by enum value, so their order in this list doesn't affect which item gets
        // which price.
        Hat_Prices[(int)HatTypes.P_HAT_BEANNIE_AQUA] = 8000;
        Hat_Prices[(int)HatTypes.P_HAT_HELICOPTER_COLORFULL] = 7000;
        Hat_Prices[(int)HatTypes.P_HAT_AFRO_RAINBOW] = 16000;
        Hat_Prices[(int)HatTypes.P_HAT_ARMY] = 16000;
        Hat_Prices[(int)HatTypes.P_HAT_BALLCAP1] = 8000;
        Hat_Prices[(int)HatTypes.P_HAT_BALLCAP2] = 8000;
        Hat_Prices[(int)HatTypes.P_HAT_CATEARS] = 10000;
        Hat_Prices[(int)HatTypes.P_HAT_CHINESE] = 12000;
        Hat_Prices[(int)HatTypes.P_HAT_ELF] = 16000;
        Hat_Prices[(int)HatTypes.P_HAT_FISH] = 16000;
        Hat_Prices[(int)HatTypes.P_HAT_MEDIEVAL_OPEN] = 12000;
        Hat_Prices[(int)HatTypes.P_HAT_MEDIEVAL_CLOSED] = 12000;
        Hat_Prices[(int)HatTypes.P_HAT_PRISON] = 10000;
        Hat_Prices[(int)HatTypes.P_HAT_REDRANGER] = 16000;
        Hat_Prices[(int)HatTypes.P_HAT_RIBBON] = 8000;
        Hat_Prices[(int)HatTypes.P_HAT_SAMURAI] = 12000;
        Hat_Prices[(int)HatTypes.P_HAT_SANTA] = 16000;
        Hat_Prices[(int)HatTypes.P_HAT_SHARK] = 16000;
        Hat_Prices[(int)HatTypes.P_HAT_TREX] = 16000;
        Hat_Prices[(int)HatTypes.P_HAT_VISOR] = 6000;

        // BODIES
        Body_Prices[(int)BodyTypes.P_OUTFIT_ANIME] = 12000;
        Body_Prices[(int)BodyTypes.P_OUTFIT_BLUE_DRESS] = 8000;
        Body_Prices[(int)BodyTypes.P_OUTFIT_CLOWN] = 18000;
        Body_Prices[(int)BodyTypes.P_OUTFIT_ELF] = 18000;
        Body_Prices[(int)BodyTypes.P_OUTFIT_FIREFIGHTER] = 12000;
        Body_Prices[(int)BodyTypes.P_OUTFIT_JEDI] = 14000;
        Body_Prices[(int)BodyTypes.P_OUTFIT_JERSEY] = 8000;
        Body_Prices[(int)BodyTypes.P_OUTFIT_KARATE] = 10000;
        Body_Prices[(int)BodyTypes.P_OUTFIT_KIMONO] = 10000;
        Body_Prices[(int)BodyTypes.P_OUTFIT_MEDIEVAL] = 14000;
        Body_Prices[(int)BodyTypes.P_OUTFIT_MILITARY] = 14000;
        Body_Prices[(int)BodyTypes.P_OUTFIT_PINKDRESS] = 8000;
        Body_Prices[(int)BodyTypes.P_OUTFIT_PONCHO] = 16000;
        Body_Prices[(int)BodyTypes.P_OUTFIT_PRISON] = 12000;
        Body_Prices[(int)BodyTypes.P_OUTFIT_PURPLEDRESS] = 8000;
        Body_Prices[(int)BodyTypes.P_OUTFIT_REDRANGER] = 12000;
        Body_Prices[(int)BodyTypes.P_OUTFIT_REDDRESS] = 8000;
        Body_Prices[(int)BodyTypes.P_OUTFIT_SAMURAI] = 14000;
        Body_Prices[(int)BodyTypes.P_OUTFIT_SANTACLAUS] = 16000;
        Body_Prices[(int)BodyTypes.P_OUTFIT_SHARK] = 16000;
        Body_Prices[(int)BodyTypes.P_OUTFIT_TREX] = 16000;
        Body_Prices[(int)BodyTypes.P_OUTFIT_TUXEDO] = 18000;
        Body_Prices[(int)BodyTypes.P_OUTFIT_YELLOWDRESS] = 8000;

        //CAPES
        Cape_Prices[(int)CapeTypes.P_CAPE_RED] = 6000;
        Cape_Prices[(int)CapeTypes.P_CAPE_YELLOW] = 6000;
        Cape_Prices[(int)CapeTypes.P_CAPE_BLUE] = 6000;
        Cape_Prices[(int)CapeTypes.P_CAPE_GREEN] = 6000;
        Cape_Prices[(int)CapeTypes.P_CAPE_PINK] = 6000;
        Cape_Prices[(int)CapeTypes.P_CAPE_ORANGE] = 6000;

        //FEET
        Feet_Prices[(int)FeetTypes.P_SHOE_ANIME] = 10000;
        Feet_Prices[(int)FeetTypes.P_SHOE_CLOWN] = 12000;
        Feet_Prices[(int)FeetTypes.P_SHOE_DRESS] = 12000;
        Feet_Prices[(int)FeetTypes.P_SHOE_HEEL] = 10000;
        Feet_Prices[(int)FeetTypes.P_SHOE_MEDIEVAL] = 12000;
        Feet_Prices[(int)FeetTypes.P_SHOE_RANGER] = 12000;
        Feet_Prices[(int)FeetTypes.P_SHOE_SCUBA] = 14000;
        Feet_Prices[(int)FeetTypes.P_SHOE_SLIPPERS] = 10000;
        Feet_Prices[(int)FeetTypes.P_SHOE_BLUESNEAKERS] = 8000;
        Feet_Prices[(int)FeetTypes.P_SHOE_BROWNSNEAKERS] = 8000;
        Feet_Prices[(int)FeetTypes.P_SHOE_GREENSNEAKERS] = 8000;
        Feet_Prices[(int)FeetTypes.P_SHOE_ORANGESNEAKER] = 8000;
        Feet_Prices[(int)FeetTypes.P_SHOE_PINKSNEAKER] = 8000;
        Feet_Prices[(int)FeetTypes.P_SHOE_TREX] = 14000;
    }
    
	/// <summary>
	/// Reads the unlock flag stored under the item's key. A missing key is first written as false,
	/// so a call both queries and initialises storage. Only values below SIZE name an unlock flag.
	/// </summary>
	public static bool GetUnlocked(HatTypes type)
    {
        if (!StoredData.GetExists(HatKeys[(int)type]))
        {
            StoredData.SaveData(HatKeys[(int)type], false);
            return false;
        }

        return StoredData.GetBool(HatKeys[(int)type]);
    }

    /// <summary>
    /// The body, feet and cape overloads follow the same read-or-initialise pattern as the hat one,
    /// each against its own key array.
    /// </summary>
    public static bool GetUnlocked(BodyTypes type)
    {
        if (!StoredData.GetExists(BodyKeys[(int)type]))
        {
            StoredData.SaveData(BodyKeys[(int)type], false);
            return false;
        }

        return StoredData.GetBool(BodyKeys[(int)type]);
    }

    public static bool GetUnlocked(FeetTypes type)
    {
        if (!StoredData.GetExists(FeetKeys[(int)type]))
        {
            StoredData.SaveData(FeetKeys[(int)type], false);
            return false;
        }

        return StoredData.GetBool(FeetKeys[(int)type]);
    }

    public static bool GetUnlocked(CapeTypes type)
    {
        if (!StoredData.GetExists(CapeKeys[(int)type]))
        {
            StoredData.SaveData(CapeKeys[(int)type], false);
            return false;
        }

        return StoredData.GetBool(CapeKeys[(int)type]);
    }

    /// <summary>
    /// Looks the price up in the table filled by Awake; values from SIZE upward are out of range
    /// for the array. The other three overloads work the same way.
    /// </summary>
    public static int GetPrice(HatTypes type)
    {
        return Hat_Prices[(int)type];
    }

    public static int GetPrice(BodyTypes type)
    {
        return Body_Prices[(int)type];
    }

    public static int GetPrice(FeetTypes type)
    {
        return Feet_Prices[(int)type];
    }

    public static int GetPrice(CapeTypes type)
    {
        return Cape_Prices[(int)type];
    }

    /// <summary>
    /// Indexes the name array by enum value; the same range rule as GetPrice applies to all four
    /// name getters.
    /// </summary>
    public static string GetName(HatTypes type)
    {
        return HatNames[(int)type];
    }

    public static string GetName(BodyTypes type)
    {
        return BodyNames[(int)type];
    }

    public static string GetName(FeetTypes type)
    {
        return FeetNames[(int)type];
    }

    public static string GetName(CapeTypes type)
    {
        return CapeNames[(int)type];
    }

    /// <summary>
    /// Buys at the catalogue price from Awake by passing the item's storage key and price to
    /// GoldPurchaseController. Returns true only when it reports SUCCESS.
    /// </summary>
    public static bool PurchaseItem(HatTypes type)
    {
        return GoldPurchaseController.PurchasePenguinSkin(HatKeys[(int)type], Hat_Prices[(int)type]) == GoldPurchaseController.PurchaseStates.SUCCESS;
    }

    public static bool PurchaseItem(BodyTypes type)
    {
        return GoldPurchaseController.PurchasePenguinSkin(BodyKeys[(int)type], Body_Prices[(int)type]) == GoldPurchaseController.PurchaseStates.SUCCESS;
    }

    public static bool PurchaseItem(FeetTypes type)
    {
        return GoldPurchaseController.PurchasePenguinSkin(FeetKeys[(int)type], Feet_Prices[(int)type]) == GoldPurchaseController.PurchaseStates.SUCCESS;
    }

    public static bool PurchaseItem(CapeTypes type)
    {
        return GoldPurchaseController.PurchasePenguinSkin(CapeKeys[(int)type], Cape_Prices[(int)type]) == GoldPurchaseController.PurchaseStates.SUCCESS;
    }

    /// <summary>
    /// Same as the catalogue-price version but uses the caller's price. The UnlockRandom methods
    /// pass 0 here to grant an item through the same purchase path.
    /// </summary>
    public static bool PurchaseItem(HatTypes type, int price)
    {
        return GoldPurchaseController.PurchasePenguinSkin(HatKeys[(int)type], price) == GoldPurchaseController.PurchaseStates.SUCCESS;
    }

    public static bool PurchaseItem(BodyTypes type, int price)
    {
        return GoldPurchaseController.PurchasePenguinSkin(BodyKeys[(int)type], price) == GoldPurchaseController.PurchaseStates.SUCCESS;
    }

    public static bool PurchaseItem(FeetTypes type, int price)
    {
        return GoldPurchaseController.PurchasePenguinSkin(FeetKeys[(int)type], price) == GoldPurchaseController.PurchaseStates.SUCCESS;
    }

    public static bool PurchaseItem(CapeTypes type, int price)
    {
        return GoldPurchaseController.PurchasePenguinSkin(CapeKeys[(int)type], price) == GoldPurchaseController.PurchaseStates.SUCCESS;
    }
    
    /// <summary>
    /// Equips a hat by writing its index under the equipped key and mirroring it in activeHead.
    /// Returns false only when that hat is already equipped; NONE always succeeds and stores
    /// NO_ITEM. No unlock check is made here. Example: with activeHead 3, ChangeSkin(P_HAT_TOPHAT)
    /// saves 1 and returns true, and a second identical call returns false.
    /// </summary>
    public static bool ChangeSkin(HatTypes type)
    {

        if (type == HatTypes.NONE) //No hat
        {
            StoredData.SaveData(HatKeys[(int)HatTypes.SIZE], NO_ITEM);
            activeHead = NO_ITEM;
            return true;
        }
        else if (activeHead == (int)type)
        {
            return false;
        }

        StoredData.SaveData(HatKeys[(int)HatTypes.SIZE], (int)type);
        activeHead = (int)type;
        return true;
    }

    /// <summary>
    /// The body, feet and cape versions repeat the hat logic against their own equipped key and
    /// static field.
    /// </summary>
    public static bool ChangeSkin(BodyTypes type)
    {
        if (type == BodyTypes.NONE) //No body
        {
            StoredData.SaveData(BodyKeys[(int)BodyTypes.SIZE], NO_ITEM);
            activeBody = NO_ITEM;
            return true;
        }
        else if (activeBody == (int)type)
        {
            return false;
        }

        StoredData.SaveData(BodyKeys[(int)BodyTypes.SIZE], (int)type);
        activeBody = (int)type;
        return true;
    }

    public static bool ChangeSkin(FeetTypes type)
    {
        if (type == FeetTypes.NONE) //No feet
        {
            StoredData.SaveData(FeetKeys[(int)FeetTypes.SIZE], NO_ITEM);
            activeFeet = NO_ITEM;
            return true;
        }
        else if (activeFeet == (int)type)
        {
            return false;
        }

        StoredData.SaveData(FeetKeys[(int)FeetTypes.SIZE], (int)type);
        activeFeet = (int)type;
        return true;
    }

    public static bool ChangeSkin(CapeTypes type)
    {
        if (type == CapeTypes.NONE) //No cape
        {
            StoredData.SaveData(CapeKeys[(int)CapeTypes.SIZE], NO_ITEM);
            activeCape = NO_ITEM;
            return true;
        }
        else if (activeCape == (int)type)
        {
            return false;
        }

        StoredData.SaveData(CapeKeys[(int)CapeTypes.SIZE], (int)type);
        activeCape = (int)type;
        return true;
    }

    /// <summary>
    /// Returns one sprite per requested unlock. For each one, a random slot is tried first. If that
    /// slot has nothing locked, the next untried slot in hat, body, feet, cape order is tried. A
    /// count of 0 gives an empty array, and a negative count throws when the array is created.
    /// </summary>
    public static Sprite[] PurchaseRandom(int times)
    {
        Sprite[] sprites = new Sprite[times];
        for (int i = 0; i < times; i++)
        {
            // Random.Range with int bounds excludes the upper bound, so this gives 0 to 3.
            int type = Random.Range(0, TYPES_OF_CLOTHES);
            // Created fresh for each unlock, so a slot that returned null for one unlock is tried
            // again for the next.
            bool[] triedSlots = new bool[TYPES_OF_CLOTHES];
            bool gotSprite = false;

            while (!gotSprite)
            {
                if (type == 0)
                {
                    sprites[i] = UnlockRandomHat();
                    triedSlots[0] = true;
                }
                else if (type == 1)
                {
                    sprites[i] = UnlockRandomBody();
                    triedSlots[1] = true;
                }
                else if (type == 2)
                {
                    sprites[i] = UnlockRandomFeet();
                    triedSlots[2] = true;
                }
                else if (type == 3)
                {
                    sprites[i] = UnlockRandomCape();
                    triedSlots[3] = true;
                }

                // Example: type starts at 2 and all feet are unlocked, so triedSlots[2] is set and
                // type falls back to 0 (hats). If hats also return null, 1 is tried, then 3. The
                // loop breaks and leaves sprites[i] null only once all four are tried.
                if (sprites[i] == null)
                {
                    if (!triedSlots[0]) type = 0;
                    else if (!triedSlots[1]) type = 1;
                    else if (!triedSlots[2]) type = 2;
                    else if (!triedSlots[3]) type = 3;
                    else break;
                }
                else
                {
                    gotSprite = true;
                }           
            }
        }

        return sprites;
    }

    /// <summary>
    /// Collects every hat whose flag reads false, picks one uniformly and runs it through
    /// PurchaseItem at price 0. Returns its sprite from the scene instance, or null when every hat
    /// is unlocked. Scanning with GetUnlocked also creates missing unlock keys as false.
    /// </summary>
    private static Sprite UnlockRandomHat()
    {
        int[] lockedHats = new int[(int)HatTypes.SIZE];
        int index = -1;

        for (int j = 0; j < (int)HatTypes.SIZE; j++) //Locked hats
        {
            if (!GetUnlocked((HatTypes)j)) //Hat is not unlocked
            {
                // Locked indices are packed at the front of lockedHats, and index ends as the position
                // of the last one.
                lockedHats[++index] = j;
            }
        }

        if (index >= 0) //There is at least 1 skin not unlocked
        {
            // Example: locked hats 2, 5 and 9 give lockedHats starting [2, 5, 9] and index 2.
            // Random.Range(0, 3) then picks position 0 to 2, so chosenItem is 2, 5 or 9.
            int chosenItem = lockedHats[Random.Range(0, index + 1)];
            PurchaseItem((HatTypes)chosenItem, 0);
                
            // The sprite index equals the enum value, so a PenguinItemPurchase must exist in the
            // scene and its hatSprites must hold at least SIZE entries in enum order.
            return FindObjectOfType <PenguinItemPurchase>().hatSprites[chosenItem];
        }

        return null;
    }

    /// <summary>
    /// The same as UnlockRandomHat, for bodies.
    /// </summary>
    private static Sprite UnlockRandomBody()
    {
        int[] lockedBodies = new int[(int)BodyTypes.SIZE];
        int index = -1;

        for (int j = 0; j < (int)BodyTypes.SIZE; j++) //Locked bodies
        {
            if (!GetUnlocked((BodyTypes)j)) //body is not unlocked
            {
                lockedBodies[++index] = j;
            }
        }

        if (index >= 0) //There is at least 1 skin not unlocked
        {
            int chosenItem = lockedBodies[Random.Range(0, index + 1)];
            PurchaseItem((BodyTypes)chosenItem, 0);

            return FindObjectOfType<PenguinItemPurchase>().bodySprites[chosenItem];
        }

        return null;
    }

    /// <summary>
    /// The same as UnlockRandomHat, for feet.
    /// </summary>
    private static Sprite UnlockRandomFeet()
    {
        int[] lockedFeet = new int[(int)FeetTypes.SIZE];
        int index = -1;

        for (int j = 0; j < (int)FeetTypes.SIZE; j++) //Locked feet
        {
            if (!GetUnlocked((FeetTypes)j)) //feet is not unlocked
            {
                lockedFeet[++index] = j;
            }
        }

        if (index >= 0) //There is at least 1 skin not unlocked
        {
            int chosenItem = lockedFeet[Random.Range(0, index + 1)];
            PurchaseItem((FeetTypes)chosenItem, 0);

            return FindObjectOfType<PenguinItemPurchase>().feetSprites[chosenItem];
        }

        return null;
    }

    /// <summary>
    /// The same as UnlockRandomHat, for capes.
    /// </summary>
    private static Sprite UnlockRandomCape()
    {
        int[] lockedCapes = new int[(int)CapeTypes.SIZE];
        int index = -1;


        for (int j = 0; j < (int)CapeTypes.SIZE; j++) //Locked capes
        {
            if (!GetUnlocked((CapeTypes)j)) //cape is not unlocked
            {
                lockedCapes[++index] = j;
            }
        }
        

        if (index >= 0) //There is at least 1 skin not unlocked
        {
            int chosenItem = lockedCapes[Random.Range(0, index + 1)];
            PurchaseItem((CapeTypes)chosenItem, 0);

            return FindObjectOfType<PenguinItemPurchase>().capeSprites[chosenItem];
        }

        return null;
    }
}
