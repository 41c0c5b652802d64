using UnityEngine;

/*  CLASS: WingSequence
 *  DESC: The powerup sequence for the WINGS power up. The penguin glides, and a tap in the air gives a
 *        hop, a limited number of times.
 */
public class WingSequence : MonoBehaviour
{
    private const float INVINSIBLE_OFF = 2f;
    private const float HOP_SPEED = 14f;
    private const int TAP = 0;

    public GameObject EndParticle;

    PenguinActions penguin;
    PenguinPhysics penguinPhysics;
    Transform penguinTrans;
    Transform myTransform;

    float timeToKill = 10f;
    int hops = 3;

    bool noTrip;
    bool attachCoinMagnet;
    bool noDeath;

    bool initiate;
    bool inAir;

    void Start()
    {
        myTransform = transform;

        GetUpgrades();
    }

    void GetUpgrades()
    {
        int level = PowerUpUpgrader.GetLevel(PowerUpUpgrader.PowerUps.WINGS);

        // Upgrade levels are cumulative; each level keeps the effects of the lower ones.
        if (level >= 1)
        {
            timeToKill += 5;
        }
        if (level >= 2)
        {
            hops += 2;
        }
        if (level >= 3)
        {
            noTrip = true;
        }
        if (level >= 4)
        {
            attachCoinMagnet = true;
        }
        if (level >= 5)
        {
            noDeath = true;
        }
    }

    void Update()
    {
        // inAir is from the end of the last frame, so the press that starts a jump from the ground
        // is not taken as a hop.
        if (initiate && inAir && hops > 0 && Input.GetMouseButtonDown(TAP) && !penguin.GetLocked())
        {
            penguinPhysics.JumpSpecial(HOP_SPEED);
            hops--;
        }
    }

    void LateUpdate()
    {
        if (initiate)
        {
            myTransform.position = penguinTrans.position;

            PenguinState.State state = penguin.GetState();
            inAir = state == PenguinState.State.JUMP || state == PenguinState.State.FALLING;

            if (state == PenguinState.State.DEAD)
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
        penguinPhysics = p.GetComponent<PenguinPhysics>();
        penguinTrans = p.transform;
        penguin.SetPowerupUse(gameObject);

        penguin.SetSpecialAnimation(true, PenguinAnimation.ANIM_GLIDE);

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
            // Lasts until DestroyFunc replaces it with the 2 second value.
            penguin.SetInvinsible(-1);
        }

        PowerUpSpawner.PowerUpInUse = true;

        Invoke("DestroyFunc", timeToKill);
    }

    public void DestroyFunc()
    {
        initiate = false;

        CoinSettings.coinMagnetOn = false;
        PowerUpSpawner.PowerUpInUse = false;

        penguin.SetCanTrip(true);
        penguin.SetInvinsible(INVINSIBLE_OFF);
        penguin.SetSpecialAnimation(false, PenguinAnimation.ANIM_GLIDE);
        penguin.SetPowerupUse(null);

        Instantiate(EndParticle, myTransform.position, EndParticle.transform.rotation);
        Destroy(gameObject);
    }
}
