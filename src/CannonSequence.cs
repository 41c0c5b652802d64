/*
 * Runs the cannon power-up, which fires a limited number of missiles aimed through the on-screen
 * crosshair and slows game time while each one flies. Activate runs once: it applies upgrade
 * effects, schedules teardown after TIME_ALIVE seconds and hooks the crosshair to FireMissile.
 * Each shot clears canFire, slows time and locks the penguin until MissileEnded restores them.
 * When the shots run out, the cannon tears itself down. With OtherPowerupUse set, the cannon does
 * not follow the penguin, apply upgrades to it or schedule its own end. It may fire from Start,
 * and OnDestroy removes its missile and crosshair.
 */
using UnityEngine;

public class CannonSequence : MonoBehaviour {

    private PenguinActions penguin;
    private Transform penguinTrans;
    public GameObject EndPart;
    private Transform myTransform;

    CrosshairController crosshair;

    public Transform firePos;
    public GameObject fireExplosion;
    Quaternion fireExpRot;
    public Transform missilePosition;
    public GameObject missile;
    public AudioClip sound;

    GameObject currentMissile;

    LevelControl levelControl;

    bool initiate = false;
    bool sized = false;
    bool canFire = false;
    public bool OtherPowerupUse = false;

    /// <summary>
    /// GetUpgrades adds to whatever value is held when Start runs, so a value set by
    /// ChangeShotsToFire before then also gets the bonus; with no override the count goes 6, 8 at
    /// level 1, 10 at level 4.
    /// </summary>
    int shotsToFire = 6;
    const int TIME_ALIVE = 25;
    const float REGULAR_TIME = 1f;
    /// <summary>
    /// While a missile flies, ChangeGameTime gets 0.1 and 0.25; REGULAR_TIME 1 restores both
    /// afterwards.
    /// </summary>
    const float SLOW_TIME = 0.1f;
    const float PHYSICS_UPDATE = 0.25f;

    bool addCoinsOnDest = false, tripOff = false, dieOff = false;

    public void ChangeShotsToFire(int shots)
    {
        this.shotsToFire = shots;
    }

    // Use this for initialization
    void Start () {
        myTransform = transform;
        levelControl = FindObjectOfType<LevelControl>();
        fireExpRot = fireExplosion.transform.rotation;
        if(OtherPowerupUse)
            canFire = true;

        GetUpgrades();
    }

    private void GetUpgrades()
    {
        int level = PowerUpUpgrader.GetLevel(PowerUpUpgrader.PowerUps.CANNON);
        if(level >= 1)
        {
            shotsToFire += 2;
        }
        if(level >= 2)
        {
            addCoinsOnDest = true;
        }
        if(level >= 3)
        {
            tripOff = true;
        }
        if(level >= 4)
        {
            shotsToFire += 2;
        }
        if(level >= 5)
        {
            dieOff = true;
        }
    }

    private void LateUpdate()
    {
        if (!OtherPowerupUse)
        {
            if (initiate)
            {
                myTransform.position = penguinTrans.position;
            }

            if (!sized)
            {
                // A standalone cannon cannot fire until its x scale reaches 0.9, so no shot leaves
                // before it has grown to size.
                if (myTransform.localScale.x >= 0.9f)
                {
                    sized = true;
                    canFire = true;
                }
            }
        }

        // Enable crosshair while shots are left
        if (crosshair && shotsToFire > 0 && !crosshair.CheckActive())
        {
            crosshair.EnableAll(this.gameObject);
        }

    }

    public void Activate(GameObject p)
    {
        if (initiate)
            return;

        initiate = true;

        penguin = p.GetComponent<PenguinActions>();
        if (!OtherPowerupUse)
        {
            penguinTrans = p.transform;
            penguin.SetPowerupUse(this.gameObject);
            if (addCoinsOnDest)
            {
                // Reset to 0 in DestroyFunc.
                ObstacleOptions.AddCoins = 20;
            }
            if (tripOff)
            {
                penguin.SetCanTrip(false);
            }
            if (dieOff)
            {
                penguin.SetInvinsible(-1);
            }
            // Ends the cannon after 25 seconds even if shots remain.
            Invoke("DestroyFunc", TIME_ALIVE);
        }

        PowerUpSpawner.PowerUpInUse = true;

        crosshair = FindObjectOfType<CrosshairController>();
        crosshair.EnableAll(this.gameObject);
    }

    public void FireMissile()
    {
        if(canFire)
        {
            CreateMissile();
        }
    }

    private void CreateMissile()
    {
        AudioController.PlayOneShot(sound, 1);
        // canFire stays false until MissileEnded, so only one missile is in flight and extra
        // crosshair presses are ignored meanwhile.
        canFire = false;
        shotsToFire -= 1;
        Instantiate(fireExplosion, firePos.position, fireExpRot, myTransform);
        currentMissile = Instantiate(missile, missilePosition.position, Quaternion.identity, this.myTransform);

        // Gives the new missile a reference back to this cannon.
        currentMissile.GetComponent<MissileController>().myCannon = this;

        levelControl.ChangeGameTime(SLOW_TIME, PHYSICS_UPDATE);
        penguin.LockPenguin(true);

    }

    public void MissileEnded()
    {
        canFire = true;
        levelControl.ChangeGameTime(REGULAR_TIME, REGULAR_TIME);
        penguin.LockPenguin(false);

        // Example: with 6 shots, the sixth shot brings shotsToFire to 0, so its MissileEnded tears
        // down a standalone cannon or just hides the crosshair of a mounted one.
        if(shotsToFire <= 0)
        {
            if (!OtherPowerupUse)
            {
                DestroyFunc();
            }
            else
            {
                crosshair.DisableAll();
            }
        }
    }

    public void DestroyFunc()
    {
        levelControl.ChangeGameTime(REGULAR_TIME, REGULAR_TIME);
        // Zeroing the shots stops LateUpdate from re-enabling the crosshair during teardown.
        shotsToFire = 0;
        // When cannon is destroyed, and missile still airborn, destroy the missile as well
        if (currentMissile)
            Destroy(currentMissile);
        penguin.FreezePenguin(false);
        penguin.LockPenguin(false);
        penguin.SetPowerupUse(null);
        ObstacleOptions.AddCoins = 0;
        PowerUpSpawner.PowerUpInUse = false;
        // Some might have change as well
        penguin.SetCanTrip(true);
        penguin.SetInvinsible(0);

        crosshair.DisableAll();

        Instantiate(EndPart, myTransform.position, Quaternion.identity);
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        // Only a mounted cannon cleans up here; a standalone one already does this in DestroyFunc.
        if(OtherPowerupUse)
        {
            if (currentMissile)
                Destroy(currentMissile);

            if (crosshair)
                crosshair.DisableAll();

        }
    }
}
