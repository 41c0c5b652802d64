/*
 * Runs the reward egg panel. While the player owns eggs, the egg drops in through the panel
 * Animator's "Fall" bool. Each tap moves it to the next crack sprite, and the last tap plays the
 * crack animation, awards an outfit or coins, and uses up one egg. Start stores the egg's original
 * rect so StartEgg and ResetEgg can restore it. Update starts a new egg, or resets the panel once
 * eggs run out, when the panel animation reaches a state tagged "StateTransition".
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class EggController : MonoBehaviour
{

    /// <summary>
    /// Static, so it is shared by every instance; the first tap while it is set shows a welcome
    /// message and clears it.
    /// </summary>
    public static bool FirstEgg = false;

    public GameObject TapMe;
    public GameObject Egg;
    private Image eggImage;
    private Animator myAnimator;
    private Animator eggAnimator;

    public AudioClip Crack;
    public AudioClip Final;

    private RectTransform eggTransform;
    private Vector3 eggPosition;
    private Vector2 eggSize;

    private Button myButton;

    public Sprite[] images;
    private int imageCounter;

    const float COIN_CHANCE = 0.7f;
    public GameObject Coin;
    public TextMeshProUGUI coinText;

    private int MIN_COIN_AMT = 5000;
    private int MAX_COIN_AMT = 7000;
    public Image Clothes;

    private bool active;
    // Use this for initialization
    void Start()
    {
        myAnimator = GetComponent<Animator>();
        myButton = GetComponent<Button>();

        eggImage = Egg.GetComponent<Image>();
        eggAnimator = Egg.GetComponent<Animator>();
        eggTransform = Egg.GetComponent<RectTransform>();
        eggPosition = eggTransform.localPosition;
        eggSize = eggTransform.sizeDelta;

        InitialCheck();
    }


    const float RESET_EGG_TIME = 2f;
    const float EGG_FALL_INITIAL = 1f;
    // Update is called once per frame
    void Update()
    {
        //true after animation is over and egg is not enabled
        if (GameController.OwnedEggs > 0 && !IsInvoking("StartEgg"))
        {
            // Another egg starts only after the rise animation ends and no delayed StartEgg is
            // pending.
            if (myAnimator.GetCurrentAnimatorStateInfo(0).IsTag("StateTransition")) //finish animation
            {
                StartEgg();
            }
        }

        //turn off egg and stay off, used in tutorial shop
        if(active && GameController.OwnedEggs == 0)
        {
            if (myAnimator.GetCurrentAnimatorStateInfo(0).IsTag("StateTransition")) //finish animation
            {
                ResetEgg();
            }
        }
    }

    void InitialCheck()
    {
        // With no eggs, active stays false and the egg stays hidden.
        if (GameController.OwnedEggs == 0)
            return;

        active = true;
        // The guard stops a second delayed StartEgg from being queued when both OnEnable and Start
        // run this check.
        if (!IsInvoking("StartEgg"))
        {
            Invoke("StartEgg", EGG_FALL_INITIAL);
        }
    }

    void StartEgg()
    {
        active = true;
        Egg.SetActive(true);
        TapMe.SetActive(true);
        myButton.enabled = true;
        myAnimator.SetBool("Fall", true);

        // The egg Animator is turned off so the chosen crack sprite shows, and the stored rect is
        // put back after any earlier crack animation.
        imageCounter = 0;
        eggImage.sprite = images[imageCounter];
        eggAnimator.enabled = false;

        eggTransform.localPosition = eggPosition;
        eggTransform.sizeDelta = eggSize;
        Coin.SetActive(false);
        Clothes.gameObject.SetActive(false);

    }

    private void OnDisable()
    {
        ResetEgg();
    }

    private void OnEnable()
    {
        InitialCheck();
    }

    public void EggTapped()
    {

        if (FirstEgg)
        {
            MessageBox box = FindObjectOfType<MessageBox>();
            box.EnableAll("Thanks for playing Polar Run!\n <color=#FFF700>This golden egg will give you coins or a random outfit.<color=#00A7FF>\n Get more at the store!!");
            FirstEgg = false;
        }

        AudioController.PlayOneShot(Crack, 0.5f);
        TapMe.SetActive(false);


        // With 4 images the counter starts at 0, taps 1 to 3 show images 1 to 3, and tap 4 finds 3
        // >= 3 and cracks the egg.
        if (imageCounter >= images.Length - 1)
        {
            myButton.enabled = false;
            eggAnimator.enabled = true;
            eggAnimator.Play("ANIM_EggCrack");

            ChooseType();
            return;
        }
        else
        {
            // Pre-increment: the counter moves forward first, then indexes the next sprite.
            eggImage.sprite = images[imageCounter += 1];


        }
    }

    void ChooseType()
    {
        AudioController.PlayOneShot(Final, 1);
        float coinOrArt = Random.value;
        // A roll above 0.7, about 30% of the time, tries for an outfit.
        if (coinOrArt > COIN_CHANCE)
        {
            Sprite[] randomItemSprite = PenguinItemPurchase.PurchaseRandom(1);
            // Unity's bool conversion is false for a missing sprite, and then the roll is forced
            // to COIN_CHANCE so the coin branch below pays out instead.
            if(randomItemSprite[0])
            {
                Clothes.gameObject.SetActive(true);
                Clothes.sprite = randomItemSprite[0];
                Invoke("MoveUp", 3);
            }
            else //set the coinOrArt
                coinOrArt = COIN_CHANCE;

        }

        if (coinOrArt <= COIN_CHANCE)
        {
            int coinAmt;
            // The int overload excludes the maximum, so awards fall in 5000 to 6999.
            coinAmt = Random.Range(MIN_COIN_AMT, MAX_COIN_AMT);

            Coin.SetActive(true);
            coinText.text = "+ " + coinAmt;

            // The amount is shown either way but is added only while an egg is owned.
            if (GameController.OwnedEggs > 0)
                GameController.AddCoins(coinAmt);

            Invoke("MoveUp", 2);
        }


        // Using the egg here lets Update pick the next step: start another egg or reset once the
        // animation is back at the tagged state.
        if (GameController.OwnedEggs > 0)
            GameController.AddEggs(-1);
    }

    /// <summary>
    /// Called 3 s after an outfit or 2 s after coins, so the egg rises after the reward has been
    /// shown.
    /// </summary>
    void MoveUp()
    {
        myAnimator.SetBool("Fall", false);
    }
    /// <summary>
    /// Hides the egg, coin and outfit, disables tapping, restores the egg's rect and lifts the
    /// panel; it runs on disable and when eggs run out.
    /// </summary>
    void ResetEgg()
    {
        active = false;
        Egg.SetActive(false);
        Coin.SetActive(false);
        Clothes.gameObject.SetActive(false);
        myButton.enabled = false;
        eggImage.sprite = images[imageCounter];
        eggAnimator.enabled = false;

        eggTransform.localPosition = eggPosition;
        eggTransform.sizeDelta = eggSize;

        myAnimator.SetBool("Fall", false);
    }
}
