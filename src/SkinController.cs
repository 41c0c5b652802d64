using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Index -1 in any PenguinItemPurchase slot means nothing is equipped in that slot and falls back
/// to the base look.
/// </summary>
public class SkinController : MonoBehaviour
{
    const int NO_ITEM = -1;

    PenguinItemPurchase penguinItem;
    SpriteRenderer headSpriteRenderer, capeSpriteRenderer;
    SkinManager skinManager;

    [Header("------ Hat ------")]
    public GameObject HeadController;
    public GameObject[] Plumes, Beak;
    /// <summary>
    /// Indexed by hat index, the same as hatSprites; these arrays must be at least as long as the
    /// number of hats.
    /// </summary>
    public bool[] BeakOn;
    public bool[] PlumesOn;

    [Header("------ Body ------")]
    //All the Skins for the Body, each others' names are from the Accessory Selection Menu

    string[] BodySkinNames = new string[]
   {
        "Skin_Anime", "Skin_BlueDress", "Skin_Clown", "Skin_ElfOutfit",
        "Skin_FireFighter", "Skin_JediOrder", "Skin_Jersey", "Skin_Karate",
        "Skin_Kimono", "Skin_MedievalArmor", "Skin_MilitaryOutfit", "Skin_PinkDress",
        "Skin_Poncho", "Skin_Prison", "Skin_PurpleDress", "Skin_RedRangerOutfit",
        "Skin_RedDress", "Skin_SamuraiOutfit", "Skin_SantaClaus", "Skin_SharkOutfit",
        "Skin_TRexOutfit", "Skin_Tuxedo", "Skin_YellowDress",
        /*remember to fit new body skins here */
   };
    const string BaseSkin = "Skin_Regular";

    [Header("------ Cape ------")]
    public GameObject CapeController;

    [Header("------ Shoe ------")]

    //Same as body skin but for shoes
    string[] ShoeSkinNames = new string[]
   {
        "Skin_Shoe_AnimeCosplay", "Skin_Shoe_Clown",
        "Skin_Shoe_DressShoes", "Skin_Shoe_Heels",
        "Skin_Shoe_Medieval", "Skin_Shoe_Ranger",
        "Skin_Shoe_Suba", "Skin_Shoe_Slippers",
        "Skin_Shoe_BlueSneakers", "Skin_Shoe_BrownSneakers", "Skin_Shoe_GreenSneakers",
        "Skin_Shoe_OrangeSneakers", "Skin_Shoe_PinkSneakers",
        "Skin_Shoe_TRex",
        /*same as for body, if new shoe skins are added, they must be added in the array here */
   };
    const string BaseShoeSkin = "Skin_Shoe_Regular";

    /// <summary>
    /// Components are fetched in Awake so LoadAllSkins works even if it is called before Start;
    /// penguinItem, however, is set in Start.
    /// </summary>
    void Awake()
    {
        //Component Initializations
        headSpriteRenderer = HeadController.GetComponent<SpriteRenderer>();
        capeSpriteRenderer = CapeController.GetComponent<SpriteRenderer>();
        skinManager = GetComponent<SkinManager>();
    }

    void Start()
    {
        penguinItem = FindObjectOfType<PenguinItemPurchase>();
    }

    //Loads up all skins
    public void LoadAllSkins()
    {
        int hatIndex = PenguinItemPurchase.activeHead;
        int bodyIndex = PenguinItemPurchase.activeBody;
        int feetIndex = PenguinItemPurchase.activeFeet;
        int capeIndex = PenguinItemPurchase.activeCape;

        // With no hat, the head sprite is cleared and both beak and plumes are shown.
        if (hatIndex == NO_ITEM)
        {
            headSpriteRenderer.sprite = null;
            for (int i = 0; i < Plumes.Length; i++)
            {
                Plumes[i].SetActive(true);
            }
            for (int i = 0; i < Beak.Length; i++)
            {
                Beak[i].SetActive(true);
            }
        }
        else
        {
            if (BeakOn[hatIndex])
            {
                for (int i = 0; i < Beak.Length; i++)
                {
                    Beak[i].SetActive(true);
                }
            }
            else
            {
                for (int i = 0; i < Beak.Length; i++)
                {
                    Beak[i].SetActive(false);
                }
            }

            if (PlumesOn[hatIndex])
            {
                for (int i = 0; i < Plumes.Length; i++)
                {
                    Plumes[i].SetActive(true);
                }
            }
            else
            {
                for (int i = 0; i < Plumes.Length; i++)
                {
                    Plumes[i].SetActive(false);
                }
            }

            headSpriteRenderer.sprite = penguinItem.hatSprites[hatIndex];
        }

        //Load Its Body Skin
        if (bodyIndex == NO_ITEM)
        {
            skinManager.LoadSkinByString(BaseSkin);
        }
        else
        {
            skinManager.LoadSkinByString(BodySkinNames[bodyIndex]);
        }

        //Load Its Cape Skin
        //NOTE NO CASE FOR BASE CAPE TYPES
        //Meaning that if a user has no cape, no cape will show. Following the Body Differencial
        if (capeIndex == NO_ITEM)
        {
            capeSpriteRenderer.sprite = null;
        }
        else
        {
            capeSpriteRenderer.sprite = penguinItem.capeSprites[capeIndex];
        }


        //Load Its Shoe Skin
        if (feetIndex == NO_ITEM)
        {
            // The shoe skin loads after the body skin; if they overlap, the shoe load is the one
            // that lands last.
            skinManager.LoadSkinByString(BaseShoeSkin);
        }
        else
        {
            skinManager.LoadSkinByString(ShoeSkinNames[feetIndex]);
        }
    }
}
