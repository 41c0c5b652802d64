/*
 * Handles a power-up pickup lying in the level: Start shrinks it to fit a spawned cover sprite,
 * and touching the player hands control to the matching sequence component on the same object.
 * ActOnPick guards against double pickup, ends any power-up the penguin already has through
 * DestroyType, removes the cover and starts a grow-back that Update drives through ReturnToSize
 * until the original scale is reached. The three switch methods map each PType to its sequence
 * component, and unknown types just destroy this pickup. Objects tagged DestroyOnImpact remove it,
 * and other overlapping colliders push it right until it is picked up.
 */
using UnityEngine;

/*  CLASS: PowerUpOptions
 *  DESC: Describes what the penguin will do when it obtains the power up.
          Also controls the in game animation that triggers when the penguin gets the power up.
 */
public class PowerUpOptions : MonoBehaviour
{
    public PowerUpInformation.PType myType;
    public GameObject BlowUpParticle;

    //The only way to override the sprite bounds is by manually stating the size of the sprite.
    //If ManualSize = Vector2.zero, then just get the sprite bounds.
    public Vector2 ManualSize = Vector2.zero;

    public GameObject Cover;
    public Vector2 CoverOffset = Vector2.zero;

    public GameObject PowerUpObject;
    Transform myTransform;

    Vector3 originalScale;
    bool ReturnScale;
    Vector3 refVec = Vector3.zero;

    bool pickedUp;

    public AudioClip pickSound;

    float spriteSize;

    float timeToSize;

    void Start()
    {
        myTransform = transform;
        // Captured before the shrink below, so ReturnToSize later grows back to the prefab scale.
        originalScale = transform.localScale;
        GameObject curr = PowerUpObject ? PowerUpObject : gameObject;
        
        spriteSize = ManualSize.x;
        float spriteSizeY = ManualSize.y;
        // Cover still refers to the prefab here; it is replaced by the spawned instance further
        // down.
        float coverSize = Cover.GetComponent<SpriteRenderer>().bounds.size.x;

        if (ManualSize == Vector2.zero)
        {
            spriteSize = curr.GetComponent<SpriteRenderer>().bounds.size.x;
            spriteSizeY = curr.GetComponent<SpriteRenderer>().bounds.size.y;
        }

        // The smaller ratio fits the sprite's longer side; e.g. cover 2 wide and sprite 4 by 1
        // gives ratios 0.5 and 2, so scale is 0.5 × 0.6 = 0.3.
        float widthRatio = coverSize / spriteSize;
        float heightRatio = coverSize / spriteSizeY;
        float smallerRatio = widthRatio < heightRatio ? widthRatio : heightRatio;

        float pickupScale = smallerRatio * 0.6f;

        transform.localScale = new Vector3(pickupScale, pickupScale);

        // Reassigned to the instance so the later Destroy calls remove the spawned cover, not the
        // prefab.
        Cover = Instantiate(Cover, curr.transform.position, Quaternion.identity);
        Cover.GetComponent<PowerUpBase>().SetFollowObj(curr, CoverOffset);
    }

    void Update()
    {
        if(ReturnScale)
        {
            // Unity's Vector3 inequality is approximate, so the asymptotic SmoothDamp eventually
            // counts as equal, and disabling the component stops Update.
            if (myTransform.localScale != originalScale)
            {
                ReturnToSize();
            }
            else
            {
                enabled = false;
            }
        }
	}

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "DestroyOnImpact")
        {
            DestroyFunc();
        }
        if (collision.tag == "Player")
        {
            ActOnPick(collision.gameObject);
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if(pickedUp)
        {
            return;
        }
        if(collision.tag == "NoPickUpCollision" || collision.tag == "Player")
        {
            return;
        }
        // Runs every frame an unrelated collider overlaps; e.g. a collider 3 wide and spriteSize 1
        // moves the pickup 4 units right.
        transform.position = transform.position + new Vector3(collision.GetComponent<Collider2D>().bounds.size.x + spriteSize, 0);
    }

    /*  FUNC: ActOnPick
     *  DESC: Makes the penguin get the special power up.
     */
    void ActOnPick(GameObject penguin)
    {
        // pickedUp is set before any other work, so repeated trigger calls from the same contact
        // return here.
        if(pickedUp)
        {
            return;
        }
        pickedUp = true;

        StatContoller.IncreaseStats(StatContoller.STAT_LIST.POWERUPS_OBTAINED, 1);

        PenguinActions pen = penguin.GetComponent<PenguinActions>();
        // A dead penguin still counts the pickup in the stats above, but the pickup is just
        // destroyed.
        if(pen.GetState() == PenguinState.State.DEAD)
        {
            DestroyFunc();
            return;
        }
        GameObject activePowerUp;
        // Assignment inside the test; a null or destroyed object counts as false, so an existing
        // power-up is ended before the new one starts.
        if ((activePowerUp = pen.GetPowerupUse()))
        {
            DestroyType(activePowerUp.GetComponent<PowerUpOptions>().myType, activePowerUp);
        }

        // This object becomes the active power-up, so it must stop triggering pickups and stop
        // scrolling with the level.
        GetComponent<BoxCollider2D>().enabled = false;
        GetComponent<MoveWithLevel>().enabled = false;

        AudioController.PlayOneShot(pickSound, 1.0f);

        //Destroy power up cover.
        if(Cover)
        {
            Destroy(Cover.gameObject);
        }

        ReturnScale = true;
        // Grow-back takes 1 by default, or half the burst particle's duration; e.g. a 2-second
        // particle gives 1.
        timeToSize = 1f;
        if (BlowUpParticle != null)
        {
            BlowUpParticle = Instantiate(BlowUpParticle, penguin.transform.position, BlowUpParticle.transform.rotation, penguin.transform);
            timeToSize = BlowUpParticle.GetComponent<ParticleSystem>().main.duration / 2;
        }

        pen.SetInvinsible(2);

        ActivateType(penguin);
    }

    /*  FUNC: ActivateType
     *  DESC: Given the type of power up, activate the sequence.
     */
    void ActivateType(GameObject penguin)
    {
        // Each case expects its sequence component on this same object; a missing one makes
        // GetComponent return null and the call throw.
        switch (myType)
        {
            case PowerUpInformation.PType.JET_PACK:
                GetComponent<JetPackSequence>().Activate(penguin);
                break;

            case PowerUpInformation.PType.BUBBLE:
                GetComponent<BubblePUSequence>().Activate(penguin);
                break;

            case PowerUpInformation.PType.SUBMARINE:
                GetComponent<SubmarineSequence>().Activate(penguin);
                break;

            case PowerUpInformation.PType.WINGS:
                GetComponent<WingSequence>().Activate(penguin);
                break;

            case PowerUpInformation.PType.SHIELD:
                GetComponent<ShieldSequence>().Activate(penguin);
                break;

            case PowerUpInformation.PType.SNOW_MOBILE:
                GetComponent<SnowmobileSequence>().Activate(penguin);
                break;

            case PowerUpInformation.PType.CANNON:
                GetComponent<CannonSequence>().Activate(penguin);
                break;

            default:
                DestroyFunc();
                break;
        }
    }

    /*  FUNC: DestroyType
     *  DESC: Destroys the power up object on the penguin.
     */
    void DestroyType(PowerUpInformation.PType type, GameObject activePowerUp)
    {
        // The default case destroys this pickup, not activePowerUp.
        switch(type)
        {
            case PowerUpInformation.PType.JET_PACK:
                activePowerUp.GetComponent<JetPackSequence>().DestroyFunc();
                break;

            case PowerUpInformation.PType.BUBBLE:
                activePowerUp.GetComponent<BubblePUSequence>().DestroyFunc();
                break;

            case PowerUpInformation.PType.SUBMARINE:
                activePowerUp.GetComponent<SubmarineSequence>().DestroyFunc();
                break;
            
            case PowerUpInformation.PType.WINGS:
                activePowerUp.GetComponent<WingSequence>().DestroyFunc();
                break;

            case PowerUpInformation.PType.SHIELD:
                activePowerUp.GetComponent<ShieldSequence>().DestroyFunc();
                break;

            case PowerUpInformation.PType.CANNON:
                activePowerUp.GetComponent<CannonSequence>().DestroyFunc();
                break;

            case PowerUpInformation.PType.SNOW_MOBILE:
                activePowerUp.GetComponent<SnowmobileSequence>().DestroyFunc();
                break;

            default:
                DestroyFunc();
                break;
        }
    }

    /// <summary>
    /// Public entry that ends this object's own running sequence by its type.
    /// </summary>
    public void DestroySelf()
    {
        switch (myType)
        {
            case PowerUpInformation.PType.JET_PACK:
                GetComponent<JetPackSequence>().DestroyFunc();
                break;

            case PowerUpInformation.PType.BUBBLE:
                GetComponent<BubblePUSequence>().DestroyFunc();
                break;

            case PowerUpInformation.PType.SUBMARINE:
                GetComponent<SubmarineSequence>().DestroyFunc();
                break;

            case PowerUpInformation.PType.WINGS:
                GetComponent<WingSequence>().DestroyFunc();
                break;

            case PowerUpInformation.PType.SHIELD:
                GetComponent<ShieldSequence>().DestroyFunc();
                break;

            case PowerUpInformation.PType.SNOW_MOBILE:
                GetComponent<SnowmobileSequence>().DestroyFunc();
                break;

            case PowerUpInformation.PType.CANNON:
                GetComponent<CannonSequence>().DestroyFunc();
                break;

            default:
                DestroyFunc();
                break;
        }
    }

    /// <summary>
    /// Removes the cover first, since the cover otherwise only goes once its target is destroyed.
    /// </summary>
    void DestroyFunc()
    {
        if (Cover)
        {
            Destroy(Cover.gameObject);
        }
        Destroy(gameObject);
    }

    void ReturnToSize()
    {
        // Grows back toward originalScale, which Update compares against.
        myTransform.localScale = Vector3.SmoothDamp(myTransform.localScale, originalScale, ref refVec, timeToSize);
    }
}
