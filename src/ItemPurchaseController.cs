using UnityEngine;
using TMPro;

/// <summary>
/// One shop tile. Exactly one of the Hat, Body, Feet and Cape flags is expected to be set; only the
/// matching enum field is read.
/// </summary>
public class ItemPurchaseController : MonoBehaviour, MessageBoxInterface
{
    //Determines which item I am
    public PenguinItemPurchase.HatTypes myHat;
    public PenguinItemPurchase.BodyTypes myBody;
    public PenguinItemPurchase.FeetTypes myFeet;
    public PenguinItemPurchase.CapeTypes myCape;

    public bool Hat;
    public bool Body;
    public bool Feet;
    public bool Cape;

    private TextMeshProUGUI text;

    //The image I am also (needed to pass to the messageBox)
    public Sprite image;
    public Sprite regularImage;
    //This passes our information such as image, price, name, yes, or no, to the messagebox
    public MessageBox messageBox;
    public MyPenguinSkinChangerUI ImageToChange;

    //Price of the current image
    private string price = null;
    private string pName = null;
    private bool unlocked;
    private bool initialized = false;
    // Start is called before the first frame update
    void Start()
    {
        // Set first so OnEnable skips SetValues until text has been fetched below.
        initialized = true;
        //Find item type
        if (Hat)
        {
            unlocked = PenguinItemPurchase.GetUnlocked(myHat);
            pName = PenguinItemPurchase.GetName(myHat);
            // If more than one flag is set, the last matching block wins the name, price and
            // unlock state.
            price = PenguinItemPurchase.GetPrice(myHat) + "";
        }
        if (Body)
        {
            unlocked = PenguinItemPurchase.GetUnlocked(myBody);
            pName = PenguinItemPurchase.GetName(myBody);
            price = PenguinItemPurchase.GetPrice(myBody) + "";
        }
        if (Feet)
        {
            unlocked = PenguinItemPurchase.GetUnlocked(myFeet);
            pName = PenguinItemPurchase.GetName(myFeet);
            price = PenguinItemPurchase.GetPrice(myFeet) + "";
        }
        if (Cape)
        {
            unlocked = PenguinItemPurchase.GetUnlocked(myCape);
            pName = PenguinItemPurchase.GetName(myCape);
            price = PenguinItemPurchase.GetPrice(myCape) + "";
        }

        text = GetComponentInChildren<TextMeshProUGUI>();
        SetValues();
    }

    //This activates when a "buy" item is pressed is attached to the "Buy" Button on every hat

    public void Activate()
    {
        //First we check if this is the current/unlocked skin. If yes, then we skip and just change skin
        if (unlocked)
        {
            UpdateSkin();
        }
        //Otherwise, we show confirm purchase
        else
        {
            string message = "<color=#" + "00A8FF><u>" + pName + "</u>\n" + "<color=#" + "00FF06>";
            string priceLine = "Price: " + price + "G";

            //Calls the MessageBox to take care of things for us
            messageBox.EnableAll(this.gameObject, image, message, priceLine);
        }
    }

    /// <summary>
    /// Re-reads the unlock state only while it is still false, so an unlock made elsewhere is
    /// picked up, but a lock is never.
    /// </summary>
    private void SetValues()
    {
        if (Hat && !unlocked)
        {
            unlocked = PenguinItemPurchase.GetUnlocked(myHat);

            // Only hats and feet pass their enum index, because the preview repositions by that
            // index; body and cape pass -1.
            if (unlocked && PenguinItemPurchase.activeHead == (int)myHat)
            {
                ImageToChange.ChangeImage(image, (int)myHat);
            }
        }

        if (Body && !unlocked)
        {
            unlocked = PenguinItemPurchase.GetUnlocked(myBody);

            if (unlocked && PenguinItemPurchase.activeBody == (int)myBody)
            {
                ImageToChange.ChangeImage(image, -1);
            }
        }

        if (Feet && !unlocked)
        {
            unlocked = PenguinItemPurchase.GetUnlocked(myFeet);

            if (unlocked && PenguinItemPurchase.activeFeet == (int)myFeet)
            {
                ImageToChange.ChangeImage(image, (int)myFeet);
            }
        }

        if (Cape && !unlocked)
        {
            unlocked = PenguinItemPurchase.GetUnlocked(myCape);

            if (unlocked && PenguinItemPurchase.activeCape == (int)myCape)
            {
                ImageToChange.ChangeImage(image, -1);
            }
        }

        //Show picture/price again since its deactivated once it gets disabled
        text.text = unlocked ? "<color=#" + "00FF06>Unlocked" : price;
    }

    /// <summary>
    /// Start has not run on the first enable, so text would still be null here.
    /// </summary>
    private void OnEnable()
    {
        if (initialized)
        {
            SetValues();
        }
    }

    //This activates when you hit yes and want to set a skin as active or just change skins on tap
    private void UpdateSkin()
    {
        if (Hat)
        {
            //If trying to turn off, we just equip none
            if (!PenguinItemPurchase.ChangeSkin(myHat))
            {
                PenguinItemPurchase.ChangeSkin(PenguinItemPurchase.HatTypes.NONE);
                ImageToChange.ChangeImage(regularImage, -1);
            }
            else
            {
                ImageToChange.ChangeImage(image, (int)myHat);
            }
        }
        if (Body)
        {
            //If trying to turn off, we just equip none
            if (!PenguinItemPurchase.ChangeSkin(myBody))
            {
                PenguinItemPurchase.ChangeSkin(PenguinItemPurchase.BodyTypes.NONE);
                ImageToChange.ChangeImage(regularImage, -1);
            }
            else
            {
                ImageToChange.ChangeImage(image, -1);
            }
        }
        if (Feet)
        {
            //If trying to turn off, we just equip none
            if (!PenguinItemPurchase.ChangeSkin(myFeet))
            {
                PenguinItemPurchase.ChangeSkin(PenguinItemPurchase.FeetTypes.NONE);
                ImageToChange.ChangeImage(regularImage, -1);
            }
            else
            {
                ImageToChange.ChangeImage(image, (int)myFeet);
            }
        }

        if (Cape)
        {
            //If trying to turn off, we just equip none
            if (!PenguinItemPurchase.ChangeSkin(myCape))
            {
                PenguinItemPurchase.ChangeSkin(PenguinItemPurchase.CapeTypes.NONE);
                ImageToChange.ChangeImage(regularImage, -1);
            }
            else
            {
                ImageToChange.ChangeImage(image, -1);
            }
        }
    }

    public void Accept()
    {
        
        // The else-if chain stops at the first flag set, so only one purchase is tried.
        bool confirmed = false;

        //If valid, set confirmed to true
        if (Hat && PenguinItemPurchase.PurchaseItem(myHat))
        {
            confirmed = true;
        }
        else if (Body && PenguinItemPurchase.PurchaseItem(myBody))
        {
            confirmed = true;
        }
        else if (Feet && PenguinItemPurchase.PurchaseItem(myFeet))
        {
            confirmed = true;
        }
        else if (Cape && PenguinItemPurchase.PurchaseItem(myCape))
        {
            confirmed = true;
        }

        //Confirmed change
        if (confirmed)
        {
            unlocked = true;
            UpdateSkin();
            text.text = "<color=#" + "00FF06>Unlocked";
        }
        else
        {
            // On a failed purchase or a decline, the preview is set back to this tile's image.
            if (Hat)
            {
                ImageToChange.ChangeImage(image, (int)myHat);
            }
            else if (Feet)
            {
                ImageToChange.ChangeImage(image, (int)myFeet);
            }
            else
            {
                ImageToChange.ChangeImage(image, -1);
            }
        }
        //Close the MessageBox
        messageBox.DisableAll();
    }

    public void Decline()
    {
        if (Hat)
        {
            ImageToChange.ChangeImage(image, (int)myHat);
        }
        else if (Feet)
        {
            ImageToChange.ChangeImage(image, (int)myFeet);
        }
        else
        {
            ImageToChange.ChangeImage(image, -1);
        }
        //Close the MessageBox
        messageBox.DisableAll();
    }
}
