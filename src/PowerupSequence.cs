/*
 * Implements two power-up sequences that run once a pickup is collected; Activate relies on fields
 * Start sets, so Start must have run first. JetPackSequence freezes the penguin onto the pack,
 * lifts it until the fly animation plays, raises level speed for ROCKET_FLY_TIME, eases back, then
 * tears down, advancing a three-stage flame effect at each step and spawning special coins at even
 * intervals. ShieldSequence follows the penguin, emits ice every 0.05 seconds, and after
 * timeToKill shrinks toward deathScale before popping. Both read upgrade levels in Start and reset
 * the static flags they set when DestroyFunc runs.
 */
using UnityEngine;

/*  CLASS: JetPackSequence
 *  DESC: The powerup sequence for the JET_PACK power up.
 */
public class JetPackSequence : MonoBehaviour
{
    private const float GAME_SPEED_INCREASE = 1.5f;
    private const float INVINSIBILIY_OFF = 2f;
    private const float CHANGE_SPEED_TIME = 1f;
    private const float CHANGE_SPEED_BACK_TIME = 5f;
    private const int BASE_ANIMATOR = 0;
    private const float REGULAR_SPEED = 1f;

    private const float WATER_LINE_PADDING = 1.4f;
    private const float TOP_GAME_PADDING = 1f;

    public GameObject fire2;
    public GameObject fire1;
    public GameObject EndParticle;
    public GameObject MissFire;
    public GameObject ParticleSpawner;

    LevelControl levelController;
    Transform penguinTrans;
    Transform myTransform;

    float yAdd = 2f;
    float yAddSpeed;
    float yMin;
    float yMax;
    float ROCKET_FLY_TIME = 10f;

    const int coinSpecial = 3;

    float timeElapsed;              //How long it has been since the takeoff.
    float timeNeededForCoin;        //How long it should wait till it spawns a coin.

    bool noTrip;
    bool attachCoinMagnet;
    bool noDeath;
    bool addOnBreak; 

    public Transform penguinPos;
    public Animator myAnims;
    PenguinActions penguin;
    CoinSpawner coinSpawner;
    
    Vector3 Vel = Vector3.zero;
    float dampTime = 0.15f;

    AudioSource audioSource;

    Camera myCam;

    bool initiate;
    bool resumed;

    int part;

    int timeMultiplier = 1;

	
	void Start ()
    {
        myCam = FindObjectOfType<Camera>();
        audioSource = GetComponent<AudioSource>();
        myTransform = transform;

        levelController = FindObjectOfType<LevelControl>();
        // yAdd counts down in seconds while the lift moves yAddSpeed units per second, so takeoff
        // rises at most 2 × 2 = 4 units before the fly animation takes over.
        yAddSpeed = yAdd / CHANGE_SPEED_TIME;
        yMin = WorldDefiners.GetWaterLine() + WATER_LINE_PADDING;
        yMax = WorldDefiners.GetTopOffWorld() - TOP_GAME_PADDING;

        coinSpawner = FindObjectOfType<CoinSpawner>();

        GetUpgrades();

        // Must follow GetUpgrades so an upgraded flight time is used; e.g. 10 / 3 ≈ 3.33 seconds,
        // or 15 / 3 = 5 at level 1.
        timeNeededForCoin = ROCKET_FLY_TIME / coinSpecial;
    }

    void GetUpgrades()
    {
        // Levels are cumulative: each threshold also grants every lower one.
        int level = PowerUpUpgrader.GetLevel(PowerUpUpgrader.PowerUps.JETPACK);

        if (level >= 1)
        {
            ROCKET_FLY_TIME += 5;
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
            addOnBreak = true;
        }
        if (level >= 5)
        {
            attachCoinMagnet = true;
        }
    }


	void Update ()
    {
        if(initiate)
        {
            // Lifting continues until the base layer reaches the fly state, then Resume runs once
            // because initiate is cleared.
            if (myAnims.GetCurrentAnimatorStateInfo(BASE_ANIMATOR).IsName("ANIM_JetPackFly"))
            {
                Resume();
                initiate = false;
            }
            else
            {
                if (yAdd > 0)
                {
                    myTransform.position = myTransform.position + new Vector3(0, Time.deltaTime * yAddSpeed);
                    yAdd -= Time.deltaTime;
                }
            }
        }

        if(resumed)
        {
            SpawnSpecialCoins();
        }
    }
	
    void FixedUpdate()
    {
        if (Input.GetMouseButton(0) && resumed)
        {
            // Steering keeps x on the penguin and only follows the cursor's height, and only while
            // the mouse button is held after Resume.
            Vector3 finalMove = new Vector3(penguinTrans.position.x, myCam.ScreenToWorldPoint(new Vector2(Input.mousePosition.x, Input.mousePosition.y)).y);
            myTransform.position = Vector3.SmoothDamp(myTransform.position, finalMove, ref Vel, dampTime);
        }
    }

    void LateUpdate()
    {
        // Keeps the pack between 1.4 above the water line and 1 below the top of the world.
        if (myTransform.position.y < yMin || myTransform.position.y > yMax)
        {
            float yTarget = Mathf.Clamp(myTransform.position.y, yMin, yMax);
            myTransform.position = new Vector3(myTransform.position.x, yTarget, myTransform.position.z);
        }
    }

    void SpawnSpecialCoins()
    {
        // Coins fall at 1, 2 and 3 intervals, e.g. about 3.33, 6.67 and 10 seconds; after the
        // third, timeMultiplier is 4 and spawning stops.
        if (timeMultiplier > coinSpecial)
        {
            return;
        }

        timeElapsed += Time.deltaTime;
        if (timeElapsed > timeNeededForCoin * timeMultiplier)
        {
            coinSpawner.SpawnSpecial(PowerUpInformation.PConstants.LAND);
            timeMultiplier++;
        }
    }

    public void Activate(GameObject p)
    {
        penguin = p.GetComponent<PenguinActions>();
        // A tripped penguin cannot take off, so the pack tears itself down at once.
        if(penguin.GetTripped())
        {
            DestroyFunc();
            return;
        }

        penguin.SetPowerupUse(gameObject);

        penguin.SetSpecialAnimation(true, PenguinAnimation.ANIM_GLIDE);
        penguinTrans = penguin.transform;

        myTransform.position = penguin.transform.position;

        penguin.FreezePenguin(true);

        penguin.ActivateFollow(penguinPos, myAnims.gameObject.transform);

        if (noTrip)
        {
            penguin.SetCanTrip(false);
        }

        if (attachCoinMagnet)
        {
            CoinSettings.coinMagnetOn = true;
        }

        if (noDeath)
        {
            penguin.SetInvinsible(-1);
        }

        if(addOnBreak)
        {
            ObstacleOptions.AddCoins = 20;
        }

        // The level halts during takeoff; Resume then raises it to 1.5 over 1 second.
        levelController.ChangeSpeed(0, 0);
       
        PowerUpSpawner.PowerUpInUse = true;

        initiate = true;

        myAnims.SetBool("TakeOff", true);

        SetParticles();
    }

    void Resume()
    {
        resumed = true;
        levelController.ChangeSpeed(GAME_SPEED_INCREASE, CHANGE_SPEED_TIME);
        SetParticles();

        // Invoke calls by method name, so renaming SlowBack or DestroyFunc breaks the timed chain
        // without a compile error.
        Invoke("SlowBack", ROCKET_FLY_TIME);
    }

    void SlowBack()
    {
        levelController.ChangeSpeed(REGULAR_SPEED, CHANGE_SPEED_BACK_TIME);
        SetParticles();

        Invoke("DestroyFunc", CHANGE_SPEED_BACK_TIME);
    }

    public void DestroyFunc()
    {
        // Resets the shared coin magnet and AddCoins flags unconditionally, whichever upgrades set
        // them.
        levelController.ChangeSpeed(REGULAR_SPEED, 0);

        CoinSettings.coinMagnetOn = false;
        ObstacleOptions.AddCoins = 0;

        penguin.FreezePenguin(false);

        penguin.SetCanTrip(true);
        PowerUpSpawner.PowerUpInUse = false;

        penguin.SetInvinsible(INVINSIBILIY_OFF);
        penguin.DeactivateFollow();
        penguin.SetSpecialAnimation(false, PenguinAnimation.ANIM_GLIDE);
        penguin.SetPowerupUse(null);

        Instantiate(EndParticle, transform.position, EndParticle.transform.rotation);
        Destroy(gameObject);
    }

    /// <summary>
    /// Called three times in order, from Activate, Resume and SlowBack, advancing part 0 to 2;
    /// Instantiate replaces each prefab field with its instance so later Destroy and SetActive act
    /// on the spawned copies.
    /// </summary>
    void SetParticles()
    {
        if(part == 0)
        {
            Vector2 pos = ParticleSpawner.transform.position;

            fire1 = Instantiate(fire1, pos, fire1.transform.rotation, myAnims.transform);
            fire2 = Instantiate(fire2, pos, fire2.transform.rotation, myAnims.transform);
            MissFire = Instantiate(MissFire, pos, MissFire.transform.rotation, myAnims.transform);

            fire2.SetActive(false);
            MissFire.SetActive(false);

            audioSource.Play();
            audioSource.volume = 0.5f;
            part++;
        }
        else if (part == 1)
        {
            Destroy(fire1);
            fire2.SetActive(true);

            audioSource.volume = 1;
            part++;
        }
        else if (part == 2)
        {
            Destroy(fire2);
            MissFire.SetActive(true);

            audioSource.Play();
            audioSource.volume = 0.5f;
            part++;
        }
    }
}

/*  CLASS: ShieldSequence
 *  DESC: The PowerupSequence class controlling the SHIELD power up.
 */
public class ShieldSequence : MonoBehaviour
{
    private const float INVINSIBLE_OFF = 2f;

    PenguinActions penguin;
    Transform penguinTrans;

    public GameObject IceStream;
    public GameObject ShieldPop;

    Transform myTransform;

    bool initiate;
    bool reducing;

    float sizeExtents;

    int coinOnDest;
    bool addMagnet;

    Vector3 deathScale = new Vector3(.5f, .5f);
    Vector3 refVel = Vector3.zero;

    /// <summary>
    /// Base 10 seconds, plus 4 at level 1 and 4 more at level 3, giving 18.
    /// </summary>
    float timeToKill = 10f;


	void Start ()
    {
        myTransform = transform;
        sizeExtents = GetComponentInChildren<SpriteRenderer>().sprite.bounds.extents.y;

        GetUpgrades();
	}

    void GetUpgrades()
    {
        int level = PowerUpUpgrader.GetLevel(PowerUpUpgrader.PowerUps.SHIELD);

        if(level >= 1)
        {
            timeToKill += 4;
        }
        if(level >= 2)
        {
            coinOnDest = 1;
        }
        if (level >= 3)
        {
            timeToKill += 4;
        }
        if (level >= 4)
        {
            addMagnet = true;
        }
        if (level >= 5)
        {
            coinOnDest = 2;
        }
    }

	void Update ()
    {
		if(reducing)
        {
            ReduceSize();
        }
	}

    void LateUpdate()
    {
        if(initiate)
        {
            myTransform.position = penguinTrans.position;
        }
    }

    public void Activate(GameObject p)
    {
        // A second Activate on a running shield is ignored.
        if(initiate)
        {
            return;
        }
        initiate = true;

        penguin = p.GetComponent<PenguinActions>();

        penguinTrans = p.transform;

        if(coinOnDest == 1)
        {
            ObstacleOptions.AddCoins = 10;
        }
        if (coinOnDest == 2)
        {
            ObstacleOptions.AddCoins = 20;
        }

        if(addMagnet)
        {
            CoinSettings.coinMagnetOn = true;
        }

        penguin.SetPowerupUse(gameObject);

        penguin.SetInvinsible(-1f);
        PowerUpSpawner.PowerUpInUse = true;

        // About 20 ice pieces per second, each at a random height within the sprite's half-height
        // of the shield centre.
        InvokeRepeating("CreateIce", 0.05f, 0.05f);
        // Fires once; ReduceSize sets reducing, which makes Update call it every frame afterwards.
        Invoke("ReduceSize", timeToKill);
    }

    void CreateIce()
    {
        float yPos = UnityEngine.Random.Range(myTransform.position.y - sizeExtents, myTransform.position.y + sizeExtents);
        Instantiate(IceStream, new Vector3(myTransform.position.x, yPos), Quaternion.identity);
    }

    void ReduceSize()
    {
        reducing = true;
        // Shrinks toward 0.5 with a 3-second smooth time and pops once x reaches 0.55 or less,
        // since SmoothDamp never lands exactly.
        myTransform.localScale = Vector3.SmoothDamp(myTransform.localScale, deathScale, ref refVel, 3f);
        if (myTransform.localScale.x <= deathScale.x + 0.05f)
        {
            DestroyFunc();
        }
    }

    public void DestroyFunc()
    {
        ObstacleOptions.AddCoins = 0;
        CoinSettings.coinMagnetOn = false;

        penguin.SetInvinsible(INVINSIBLE_OFF);
        PowerUpSpawner.PowerUpInUse = false;

        penguin.SetPowerupUse(null);
        Instantiate(ShieldPop, myTransform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
