using UnityEngine;

/*  CLASS: SubmarineSequence
 *  DESC: The powerup sequence for the SUBMARINE power up. The penguin swims in the submarine without
 *        losing oxygen; upgrades add a cannon on the submarine and a coin magnet.
 */
public class SubmarineSequence : MonoBehaviour
{
    private const float INVINSIBLE_OFF = 2f;

    public GameObject EndParticle;
    // Used from level 2 on, and hidden below that.
    public CannonSequence cannon;

    PenguinActions penguin;
    Transform penguinTrans;
    Transform myTransform;

    float timeToKill = 10f;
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

        GetUpgrades();

        cannon.gameObject.SetActive(cannonShots > 0);
    }

    void GetUpgrades()
    {
        int level = PowerUpUpgrader.GetLevel(PowerUpUpgrader.PowerUps.SUBMARINE);

        // Upgrade levels are cumulative; level 5 gives 15 seconds and a cannon with 6 missiles.
        if (level >= 1)
        {
            timeToKill += 5;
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

    void LateUpdate()
    {
        if (initiate)
        {
            myTransform.position = penguinTrans.position;

            if (penguin.GetState() == PenguinState.State.DEAD)
            {
                DestroyFunc();
            }
        }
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

        penguin.SetSpecialAnimation(true, PenguinAnimation.ANIM_SUBMARINE);
        penguin.OxygenOn(false);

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

        PowerUpSpawner.PowerUpInUse = true;

        Invoke("DestroyFunc", timeToKill);
    }

    public void DestroyFunc()
    {
        initiate = false;

        // Also restores game time and unlocks the penguin if a missile is still flying.
        if (cannonShots > 0)
        {
            cannon.DestroyFunc();
        }

        CoinSettings.coinMagnetOn = false;
        PowerUpSpawner.PowerUpInUse = false;

        penguin.OxygenOn(true);
        penguin.SetInvinsible(INVINSIBLE_OFF);
        penguin.SetSpecialAnimation(false, PenguinAnimation.ANIM_SUBMARINE);
        penguin.SetPowerupUse(null);

        Instantiate(EndParticle, myTransform.position, EndParticle.transform.rotation);
        Destroy(gameObject);
    }
}
