/*
 * Plays the break animation for one half of a floor piece and signals when the next piece may
 * start breaking. Activate picks the "AnimationType" integer from the bottom flag and the parent
 * floor's ending side. It also scales animator speed by the level speed ratio. Update then watches
 * the clip's normalized time. At 15% it spawns explosion particles, for the top half only, and
 * sets canBreakNext, which BreakableSequence polls to chain breaking between blocks. Activate
 * needs the Animator and side that Start caches.
 */
using UnityEngine;

public class BRAnimationController : MonoBehaviour
{
    private Animator myAnim;

    public Sprite Left;
    public Sprite Right;
    public bool bottom;


    private bool activated = false;
    private FloorSettings.Side mySide;

    public GameObject ExplosionAnimation;
    /// <summary>
    /// Set to Left in Start and never changed, so its bounds alone size the particle offset.
    /// </summary>
    private Sprite activeSprite;
    public bool canBreakNext;


    private const float BREAK_NEXT_TIME = 0.15f;
    private const int BASE_LAYER = 0;
    /// <summary>
    /// Multiplied by the level speed ratio in Activate, so a ratio of 2 gives an animator speed of
    /// 3.
    /// </summary>
    private const float ANIMATOR_SPEED = 1.5f;

    /// <summary>
    /// Activate sends the cast value of these members, from BOT_LEFT = 0 to TOP_RIGHT = 5, as the
    /// "AnimationType" integer.
    /// </summary>
    private enum ANIM_TYPES
    {
        BOT_LEFT,
        BOT_MID,
        BOT_RIGHT,
        TOP_LEFT,
        TOP_MID,
        TOP_RIGHT
    }

    private void Start()
    {
        mySide = GetComponentInParent<FloorSettings>().EndingSide;
        myAnim = GetComponent<Animator>();
        activeSprite = Left;
    }

    private void Update()
    {
        if (activated && !canBreakNext)
        {
            // Particles and the canBreakNext signal fire once the animation passes 15% of its
            // length.
            if (myAnim.GetCurrentAnimatorStateInfo(BASE_LAYER).normalizedTime >= BREAK_NEXT_TIME)
            {
                CreateParticles();
                canBreakNext = true;
            }
        }
    }

    void CreateParticles()
    {
        if (bottom) return;

        // Particles go near the edge that still has ice. With a sprite 2 units wide, LEFT gives x
        // + 1.5, RIGHT gives x + 0.5 and NONE gives x + 1.
        float widthFraction = 0.5f;

        if (mySide == FloorSettings.Side.LEFT)
        {
            widthFraction = 0.75f;
        }
        if(mySide == FloorSettings.Side.RIGHT)
        {
            widthFraction = 0.25f;
        }

        float particleX = transform.position.x + (activeSprite.bounds.size.x * widthFraction);
        float particleY = transform.position.y + (activeSprite.bounds.size.y / 2f);

        Vector3 particlePos = new Vector3(particleX, particleY);

        Instantiate(ExplosionAnimation, particlePos, ExplosionAnimation.transform.rotation);
    }

    public void Activate()
    {
        // BreakableSequence calls Activate on the neighbouring block every frame while
        // canBreakNext holds, so this guard makes the animation start only once.
        if (activated) return;
        activated = true;

        if (myAnim == null)
        {
            return;
        }
        myAnim.enabled = true;
        myAnim.speed = ANIMATOR_SPEED * FindObjectOfType<LevelControl>().GetLevelSpeedRatio();

        if (bottom)
        {
            // NONE selects the middle clip, LEFT the left clip, and any other side the right clip.
            if (mySide == FloorSettings.Side.NONE)
            {
                myAnim.SetInteger("AnimationType", (int)ANIM_TYPES.BOT_MID);
            }
            else if(mySide == FloorSettings.Side.LEFT)
            {
                myAnim.SetInteger("AnimationType", (int)ANIM_TYPES.BOT_LEFT);
            }
            else
            {
                myAnim.SetInteger("AnimationType", (int)ANIM_TYPES.BOT_RIGHT);
            }
        }
        else
        {
            if (mySide == FloorSettings.Side.NONE)
            {
                myAnim.SetInteger("AnimationType", (int)ANIM_TYPES.TOP_MID);
            }
            else if (mySide == FloorSettings.Side.LEFT)
            {
                myAnim.SetInteger("AnimationType", (int)ANIM_TYPES.TOP_LEFT);
            }
            else
            {
                myAnim.SetInteger("AnimationType", (int)ANIM_TYPES.TOP_RIGHT);
            }
        }
    }
}
