using UnityEngine;

/// <summary>
/// Shared by coins, fish and chests; a chest has OpenedChest set and is kept with a new sprite
/// instead of destroyed.
/// </summary>
public class CoinSettings : MonoBehaviour {

    public enum FISH_TYPE { NONE, RED, BLUE, BIG, GREEN, PINK }

    public AudioClip CoinPickup;
    public GameObject BlowUpParticle;
    public Sprite OpenedChest;
    public bool centerOnChild = false;

    public int CoinAmount = 1;
    public FISH_TYPE myType = FISH_TYPE.NONE;

    /// <summary>
    /// Static, so one magnet flag covers every coin at once.
    /// </summary>
    static public bool coinMagnetOn = false;
    float magnetDistanceRequired = 7;
    float speed = 10;

    Transform penguinTrans;
    Transform myTransform, myChild;
    Vector3 center;

    // Use this for initialization
    void Start()
    {
        penguinTrans = FindObjectOfType<PenguinPhysics>().transform;
        myTransform = transform;

        if (BlowUpParticle != null)
        {
            // Offset added to the explosion position so it appears at the sprite centre rather
            // than the pivot.
            center = new Vector3(GetComponent<SpriteRenderer>().sprite.bounds.center.x, GetComponent<SpriteRenderer>().sprite.bounds.center.y);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Have to check if has coin 
        if (coinMagnetOn && !OpenedChest)
        {
            // See if in distance of the object
            if (Vector2.Distance(myTransform.position, penguinTrans.position) <= magnetDistanceRequired)
            {
                myTransform.position = Vector2.MoveTowards(myTransform.position, penguinTrans.position, speed * Time.deltaTime);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Player" && enabled)
        {
            AudioController.PlayOneShot(CoinPickup);
            ActOnPick();
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // For electric spike
        if (collision.tag == "NoPickUpCollision" || collision.tag == "Player")
            return;
        
        // Under the magnet, coins overlap while being pulled, so coin-on-coin contact must not
        // remove them.
        if (collision.tag == "Coin" && coinMagnetOn)
            return;

        // Any other overlap, such as an obstacle, removes the coin or opens the chest without
        // reward.
        DestroyFunc();
    }

    private void ActOnPick()
    {
        // Add a coin here
        LevelControl.AddCoins(this.CoinAmount);
        UpdateStats();
        // Instantiate explosions
        if (BlowUpParticle != null)
        {
            Instantiate(BlowUpParticle, (centerOnChild ? transform.GetChild(0).position : transform.position) + center, BlowUpParticle.transform.rotation);
        }
        DestroyFunc();
    }

    private void DestroyFunc()
    {
        // If have coin chest, alter the sprite
        if (OpenedChest)
        {
            GetComponent<SpriteRenderer>().sprite = OpenedChest;
            // Disabling the script stops the magnet from moving the opened chest, and a player
            // entering it from picking it up again.
            enabled = false;
        }
        // If coin, destroy
        else
        {
            Destroy(gameObject);
        }
    }

    private void UpdateStats()
    {
        // Tell level constructor changed stats
        if (myType != FISH_TYPE.NONE)
        {
            switch (myType)
            {
                case FISH_TYPE.RED:
                    StatContoller.IncreaseStats(StatContoller.STAT_LIST.RED_FISH, 1);
                    break;
                case FISH_TYPE.BIG:
                    StatContoller.IncreaseStats(StatContoller.STAT_LIST.BIG_FISH, 1);
                    break;
                case FISH_TYPE.BLUE:
                    StatContoller.IncreaseStats(StatContoller.STAT_LIST.BLUE_FISH, 1);
                    break;
                case FISH_TYPE.GREEN:
                    StatContoller.IncreaseStats(StatContoller.STAT_LIST.GREEN_FISH, 1);
                    break;
                case FISH_TYPE.PINK:
                    StatContoller.IncreaseStats(StatContoller.STAT_LIST.PINK_FISH, 1);
                    break;
            }
        }
    }
}
