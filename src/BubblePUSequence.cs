/*
 * Turns a bubble pickup into a timed underwater power-up that rides on the penguin. Start caches
 * the sprite's half-height, the water line and the upgrade level. Activate runs once: it switches
 * the penguin's oxygen off, applies the upgrade effects, spawns small bubbles every 0.1 seconds
 * and schedules shrinking. LateUpdate pins the bubble to the penguin and ends it when it rises
 * above the water line or the penguin dies. Once shrinking starts, it repeats every frame until
 * the scale nears deathScale. DestroyFunc is the shared teardown: it restores the penguin and the
 * static power-up and magnet flags, then destroys the object.
 */
using UnityEngine;

public class BubblePUSequence : MonoBehaviour {

    PenguinActions penguin;
    Transform penguinTrans;
    public GameObject Bubble;
    public GameObject BubblePop;

    Transform myTransform;
    Animator myAnims;
    float sizeExtents;
    /// <summary>
    /// Target scale for ReduceSize; the bubble is destroyed once its x scale is within 0.05 of
    /// this, so at 0.45 or below.
    /// </summary>
    Vector3 deathScale = new Vector3(0.4f, 0.4f);
    /// <summary>
    /// SmoothDamp keeps its velocity here between frames, so it must persist across ReduceSize
    /// calls rather than be reset per call.
    /// </summary>
    Vector3 refVel = Vector3.zero;

    bool initiate = false;
    bool reducing = false;

    float waterLine = 0;
    /// <summary>
    /// Seconds before shrinking starts; upgrades raise it from 10 to 14 at level 1 and to 18 at
    /// level 5.
    /// </summary>
    float timeToKill = 10;

    /// <summary>
    /// NON_STOP is handed to SetInvinsible while the bubble is active, and REGULAR is handed to it
    /// again on teardown.
    /// </summary>
    const float NON_STOP = -1;
    const float REGULAR = 0;

    bool noTrip = false, noDeath = false, addMagnet = false;

    // Use this for initialization
    void Start () {
        myAnims = GetComponentInChildren<Animator>();

        myTransform = transform;
        sizeExtents = GetComponentInChildren<SpriteRenderer>().sprite.bounds.extents.y;

        waterLine = WorldDefiners.GetWaterLine();

        GetUpgrades();
    }

    private void GetUpgrades()
    {
        // Each check uses >=, so upgrades stack: level 3 also gets the level 1 and level 2
        // effects.
        int level = PowerUpUpgrader.GetLevel(PowerUpUpgrader.PowerUps.BUBBLE);
        if (level >= 1)
        {
            timeToKill += 4;
        }
        if (level >= 2)
        {
            noTrip = true;
        }
        if (level >= 3)
        {
            noDeath = true;
        }
        if (level >= 4)
        {
            addMagnet = true;
        }
        if (level >= 5)
        {
            timeToKill += 4;
        }
    }
	
	// Update is called once per frame
	void Update () {
        if (reducing)
            ReduceSize();
	}

    private void LateUpdate()
    {
        if (initiate)
        {
            // To see when to destroy script
            if (myTransform.position.y > waterLine)
            {
                DestroyFunc();
            }
            // Done in LateUpdate, which Unity runs after every Update, so the bubble follows the
            // penguin's position as already moved this frame.
            myTransform.position = penguinTrans.position;

            // If penguni dies, dont just keep floating
            if (penguin.GetState() == PenguinState.State.DEAD)
            {
                DestroyFunc();
            }
        }
    }

    public void Activate(GameObject p)
    {
        // Guard so a second touch neither reapplies the effects nor starts a second bubble stream.
        if (initiate)
            return;

        initiate = true;

        penguin = p.GetComponent<PenguinActions>();
        penguinTrans = p.transform;
        penguin.SetPowerupUse(this.gameObject);

        penguin.OxygenOn(false);
        if(noTrip)
            penguin.SetCanTrip(false);
        if(noDeath)
            penguin.SetInvinsible(NON_STOP);

        if (addMagnet)
            CoinSettings.coinMagnetOn = true;

        PowerUpSpawner.PowerUpInUse = true;


        myAnims.SetBool("Initiate", true);
        // The first bubble appears after 0.1 seconds, then one more every 0.1 seconds until the
        // object is destroyed.
        InvokeRepeating("CreateBubbles", 0.1f, 0.1f);
        // The invoked call sets reducing, after which Update calls ReduceSize every frame until
        // the bubble is small enough.
        Invoke("ReduceSize", timeToKill);
    }

    private void CreateBubbles()
    {
        // Picks a random height between the bubble's centre minus and plus the sprite's vertical
        // half-extent, at the bubble's current x.
        float yPos = Random.Range(myTransform.position.y - sizeExtents, myTransform.position.y + sizeExtents);
        Instantiate(Bubble, new Vector3(myTransform.position.x, yPos, 0), Quaternion.identity);
    }

    private void ReduceSize()
    {
        reducing = true;
        // A 5 second smoothing time makes the shrink slow and eased rather than instant.
        myTransform.localScale = Vector3.SmoothDamp(myTransform.localScale, deathScale, ref refVel, 5f);

        if (myTransform.localScale.x <= deathScale.x + 0.05f)
        {
            DestroyFunc();
        }
    }

    // Cant use destroy when reseting script
    public void DestroyFunc()
    {
        // Every penguin setting is reset to its default whether or not the matching upgrade was
        // applied, so teardown does not depend on the upgrade level.
        penguin.OxygenOn(true);
        // Some power ups might have changed something regarding the penguin
        penguin.SetCanTrip(true);
        penguin.SetInvinsible(REGULAR);
        CoinSettings.coinMagnetOn = false;
        PowerUpSpawner.PowerUpInUse = false;

        penguin.SetPowerupUse(null);
        Instantiate(BubblePop, myTransform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
