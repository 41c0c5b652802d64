using UnityEngine;

/*  CLASS: SnowmobileSequence
 *  DESC: The powerup sequence for the SNOW_MOBILE power up. The penguin rides the snowmobile while the
 *        level speeds up, and the snowmobile smashes the obstacles it meets.
 */
public class SnowmobileSequence : MonoBehaviour
{
    private const float GAME_SPEED_INCREASE = 1.5f;
    private const float INVINSIBLE_OFF = 2f;
    private const float CHANGE_SPEED_TIME = 1f;
    private const float CHANGE_SPEED_BACK_TIME = 5f;
    private const float REGULAR_SPEED = 1f;

    public GameObject EndParticle;
    // The seat the penguin follows.
    public Transform penguinPos;
    // A child with a trigger collider, inactive until the ride starts.
    public GameObject Smasher;
    // Used from level 2 on, and hidden below that.
    public CannonSequence cannon;

    LevelControl levelController;
    PenguinActions penguin;
    Transform penguinTrans;
    Transform myTransform;
    SnowmobileRotation vehicle;

    float rideTime = 10f;
    int cannonShots;
    bool attachCoinMagnet;

    bool initiate;

    void Awake()
    {
        // Set before the cannon's Start, which reads it to allow firing at once.
        cannon.OtherPowerupUse = true;
    }

    void Start()
    {
        myTransform = transform;
        levelController = FindObjectOfType<LevelControl>();

        // The pickup does not tilt while it floats; the tilt starts with the ride.
        vehicle = GetComponentInChildren<SnowmobileRotation>();
        vehicle.enabled = false;

        GetUpgrades();

        cannon.gameObject.SetActive(cannonShots > 0);
    }

    void GetUpgrades()
    {
        int level = PowerUpUpgrader.GetLevel(PowerUpUpgrader.PowerUps.SNOW_MOBILE);

        // Upgrade levels are cumulative; level 5 gives 15 seconds and a cannon with 6 missiles.
        if (level >= 1)
        {
            rideTime += 5;
        }
        if (level >= 2)
        {
            cannonShots = 3;
        }
        if (level >= 3)
        {
            cannonShots += 1;
        }
        if (level >= 4)
        {
            attachCoinMagnet = true;
        }
        if (level >= 5)
        {
            cannonShots += 2;
        }
    }

    void Update()
    {
        if (initiate)
        {
            PlaceSeat();

            if (penguin.GetState() == PenguinState.State.WATER || penguin.GetState() == PenguinState.State.DEAD)
            {
                DestroyFunc();
            }
        }
    }

    /// <summary>
    /// The penguin keeps running and jumping on its own physics; the snowmobile is moved so its seat
    /// is where the penguin is. Done in Update, before the penguin's follow in LateUpdate, which then
    /// only passes on the tilt.
    /// </summary>
    void PlaceSeat()
    {
        Vector3 offset = penguinTrans.position - penguinPos.position;
        myTransform.position = myTransform.position + new Vector3(offset.x, offset.y);
    }

    public void Activate(GameObject p)
    {
        if (initiate)
        {
            return;
        }
        initiate = true;

        penguin = p.GetComponent<PenguinActions>();
        penguinTrans = p.transform;
        penguin.SetPowerupUse(gameObject);

        penguin.SetSpecialAnimation(true, PenguinAnimation.ANIM_GLIDE);

        PlaceSeat();
        vehicle.enabled = true;
        penguin.ActivateFollow(penguinPos, vehicle.transform);

        Smasher.tag = "DestroyOnImpact";
        Smasher.SetActive(true);

        if (attachCoinMagnet)
        {
            CoinSettings.coinMagnetOn = true;
        }

        if (cannonShots > 0)
        {
            // Called after the cannon's Start, which would otherwise add the cannon's own upgrades.
            cannon.ChangeShotsToFire(cannonShots);
            cannon.Activate(p);
        }

        levelController.ChangeSpeed(GAME_SPEED_INCREASE, CHANGE_SPEED_TIME);

        PowerUpSpawner.PowerUpInUse = true;

        // Timing chain as the jet pack's: ride for rideTime, then slow back, then end.
        Invoke("SlowBack", rideTime);
    }

    void SlowBack()
    {
        levelController.ChangeSpeed(REGULAR_SPEED, CHANGE_SPEED_BACK_TIME);

        Invoke("DestroyFunc", CHANGE_SPEED_BACK_TIME);
    }

    public void DestroyFunc()
    {
        initiate = false;

        // Also restores game time and unlocks the penguin if a missile is still flying.
        if (cannonShots > 0)
        {
            cannon.DestroyFunc();
        }

        levelController.ChangeSpeed(REGULAR_SPEED, 0);

        CoinSettings.coinMagnetOn = false;
        PowerUpSpawner.PowerUpInUse = false;

        penguin.SetInvinsible(INVINSIBLE_OFF);
        penguin.DeactivateFollow();
        penguin.SetSpecialAnimation(false, PenguinAnimation.ANIM_GLIDE);
        penguin.SetPowerupUse(null);

        Instantiate(EndParticle, myTransform.position, EndParticle.transform.rotation);
        Destroy(gameObject);
    }
}
