/*
 * Decides what happens when something enters the obstacle's trigger. The player is tripped or
 * killed depending on flags, and a sliding penguin can be spared. Objects tagged DestroyOnImpact
 * or Missile destroy the obstacle. Start places an optional danger icon at the top-right of the
 * camera view, at the obstacle's height. UpdateStats counts stats before the penguin is affected.
 * DestroyObs removes the obstacle only when a blow-up particle is set, and then also adds the
 * shared AddCoins amount.
 */
using UnityEngine;

public class ObstacleOptions : MonoBehaviour
{
    PenguinActions penguinActions;
    public bool killPenguin = true;
    public bool tripPenguin;
    public bool checkSlide;
    public bool noDestroy;
    public bool checkGrounded;

    public GameObject dangerIcon;
    public float dangerIconManualOffset;

    public AudioClip destroySound;

    public bool NoAddCoin;
    public GameObject BlowUpParticle;
    Vector3 center;
    /// <summary>
    /// This is static, so one coin amount is shared by every obstacle instance.
    /// </summary>
    public static int AddCoins;

    public bool Jellyfish;
    public bool orca;

    void Start()
    {
        if (BlowUpParticle != null)
        {
            // This is the sprite's bounds centre in local units; it is added to the position so
            // the particle spawns at the sprite's visual middle.
            center = new Vector3(GetComponent<SpriteRenderer>().sprite.bounds.center.x, GetComponent<SpriteRenderer>().sprite.bounds.center.y);
        }

            if (dangerIcon)
        {
            // The icon's x is the camera's right edge minus the icon width, so the icon sits just
            // inside the view.
            Vector2 pos = new Vector2(Camera.main.ViewportToWorldPoint(new Vector3(1f, 1f)).x - dangerIcon.GetComponent<SpriteRenderer>().sprite.bounds.size.x,
                transform.position.y + dangerIconManualOffset);
            dangerIcon = Instantiate(dangerIcon, pos, Quaternion.identity);
            dangerIcon.GetComponent<DangerIcon>().SetParent(gameObject, dangerIconManualOffset);
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (!enabled)
            return;
        if (collision.gameObject.tag == "Player")
        {
            penguinActions = collision.GetComponent<PenguinActions>();

            if (destroySound != null)
                AudioController.PlayOneShot(destroySound, 0.6f);

            // With checkSlide set, a penguin that is not sliding is always hit. A sliding penguin
            // is hit only when checkGrounded is also set and the penguin is airborne; otherwise it
            // passes through.
            if (checkSlide)
            {
                if (!GetCheckSlide())
                {
                    CallPenguin();
                }
                else if (checkGrounded)
                {
                    if (!penguinActions.GetComponent<PenguinState>().grounded)
                    {
                        CallPenguin();
                    }
                }
            }
            else if (!checkSlide)
            {
                CallPenguin();
            }
        }else if(collision.gameObject.tag == "DestroyOnImpact")
        {
            DestroyObs();
        }

        else if(collision.gameObject.tag == "Missile")
        {
            // A missile hit counts the normal obstacle stats plus the cannon stat before the
            // obstacle is destroyed.
            UpdateStats();
            StatContoller.IncreaseStats(StatContoller.STAT_LIST.CANNON_DESTROY, 1);
            DestroyObs();
        }

    }

    private bool GetCheckSlide()
    {
        return penguinActions.GetState() == PenguinState.State.SLIDE;
    }

    private void CallPenguin()
    {
        UpdateStats();
        // Tripping takes precedence: an obstacle with both flags only trips the penguin, both here
        // and in UpdateStats.
        if (tripPenguin)
        {
            penguinActions.TripPenguin();
        }
        else if (killPenguin)
        {
            penguinActions.KillPenguin();
        }

        if (!noDestroy)
        {
            DestroyObs();
        }
    }

    public void DestroyObs()
    {
        if (BlowUpParticle != null)
        {
            Instantiate(BlowUpParticle, transform.position + center, BlowUpParticle.transform.rotation);
            // Unity carries out Destroy at the end of the frame, so the coin award below still
            // runs.
            Destroy(gameObject);
            if (AddCoins > 0 && !NoAddCoin)
                LevelControl.AddCoins(AddCoins);
        }
    }

    private void UpdateStats()
    {
        // NoAddCoin suppresses stat counting as well, not only coins.
        if (NoAddCoin)
        {
            return;
        }

        if (orca)
        {
            StatContoller.IncreaseStats(StatContoller.STAT_LIST.ORCAS_DESTROYED, 1);
        }
        if(Jellyfish)
        {
            StatContoller.IncreaseStats(StatContoller.STAT_LIST.JELLYFISH_DESTROYED, 1);
        }
        if(tripPenguin)
        {
            StatContoller.IncreaseStats(StatContoller.STAT_LIST.SMALL_OBS_DESTROYED, 1);
        }
        else if (killPenguin)
        {
            StatContoller.IncreaseStats(StatContoller.STAT_LIST.BIG_OBS_DESTROYED, 1);
        }
    }
}
