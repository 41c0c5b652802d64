using UnityEngine;
using UnityEngine.UI;

public class MyPenguinSkinChangerUI : MonoBehaviour
{
    private Image myImage;
    private RectTransform rectTransform;

    public Vector2[] HatPositions;
    public Vector2[] ShoePositions;

    //Determines which item I am
    [Header("In-Game PenguinShow")]
    public bool Hat;
    public bool Body;
    public bool Feet;
    public bool Cape;
    public Sprite RegularImage;
    public MyPenguinSkinChangerUI otherLeg;

    private PenguinItemPurchase purchase;
    // Start is called before the first frame update
    void Start()
    {
        myImage = GetComponent<Image>();
        rectTransform = GetComponent<RectTransform>();
        purchase = GameObject.FindObjectOfType<PenguinItemPurchase>();
    }

    private void OnEnable()
    {
        if (!purchase)
        {
            purchase = GameObject.FindObjectOfType<PenguinItemPurchase>();
        }

        if ((Hat || Body || Feet || Cape) && purchase)
        {
            if (Hat)
            {
                //None equipped
                if (PenguinItemPurchase.activeHead == PenguinItemPurchase.NO_ITEM)
                {
                    ChangeImage(RegularImage, -1);
                }
                //Some hat equipped
                else
                {
                    ChangeImage(purchase.hatSprites[PenguinItemPurchase.activeHead], PenguinItemPurchase.activeHead);
                }
            }
            if (Body)
            {
                //None equipped
                if (PenguinItemPurchase.activeBody == PenguinItemPurchase.NO_ITEM)
                {
                    ChangeImage(RegularImage, -1);
                }
                //Some body equipped
                else
                {
                    ChangeImage(purchase.bodySprites[PenguinItemPurchase.activeBody], -1);
                }
            }
            if (Feet)
            {
                //None equipped
                if (PenguinItemPurchase.activeFeet == PenguinItemPurchase.NO_ITEM)
                {
                    ChangeImage(RegularImage, -1);
                }
                //Some feet equipped
                else
                {
                    ChangeImage(purchase.feetSprites[PenguinItemPurchase.activeFeet], PenguinItemPurchase.activeFeet);
                }
            }
            if (Cape)
            {
                //None equipped
                if (PenguinItemPurchase.activeCape == PenguinItemPurchase.NO_ITEM)
                {
                    ChangeImage(RegularImage, -1);
                }
                //Some cape equipped
                else
                {
                    ChangeImage(purchase.capeSprites[PenguinItemPurchase.activeCape], -1);
                }
            }
        }
    }

    /// <summary>
    /// Shows a sprite at its native size. A null sprite hides the image. positionIndex indexes
    /// HatPositions or ShoePositions and must be within range; -1 means "no offset".
    /// </summary>
    public void ChangeImage(Sprite changeTo, int positionIndex)
    {
        //Just checks in case
        if (!myImage) {
            myImage = GetComponent<Image>();
        }
        if (!rectTransform)
        {
            rectTransform = GetComponent<RectTransform>();
        }


        //Change to null, show nothing
        if (!changeTo)
        {
            myImage.enabled = false;
        }
        //Show image
        else
        {
            myImage.enabled = true;
            myImage.sprite = changeTo;
            myImage.SetNativeSize();

            //Changes reverse leg
            if (otherLeg)
            {
                // The linked leg mirrors the change. The two legs must not link to each other, or
                // this recurses without end.
                otherLeg.ChangeImage(changeTo, positionIndex);
            }

            if (positionIndex != -1 && Hat)
            {
                //Change positions of the head and shoes
                rectTransform.localPosition = HatPositions[positionIndex];
            }

            //Change positions of the head and shoes
            if (Feet)
            {
                if (positionIndex != -1)
                {
                    rectTransform.localPosition = ShoePositions[positionIndex];
                }
                else if (otherLeg)
                {
                    // A leg that has a partner resets to the origin; a lone leg sits at x = -12.
                    rectTransform.localPosition = new Vector2(0, 0);
                }
                else
                {
                    rectTransform.localPosition = new Vector2(-12, 0);
                }
            }
        }
    }
}
