/*
 * Keeps the jellyfish frozen until it touches water, then drifts it vertically and hops it upward
 * when the penguin is within 6 units horizontally and the jellyfish is below a height limit.
 * TryStartHop waits for the swim animation to be 90% done before it plays the hop animation and
 * uses up one of maxHops. Hop then waits for the hop animation to reach 90% before it applies the
 * upward velocity and spawns bubbles. A rainbow jellyfish also gives coins and a stat when the
 * player touches it.
 */
using UnityEngine;

/// <summary>
/// Enemy Jellyfish. Hops upwards when the penguin comes near.
/// </summary>
public class JellyfishController : MonoBehaviour
{
    public float HOP_SPEED = 10f;
    public float maxHops = 2;

    private Animator animator;
    private Rigidbody2D myBody;
    private Transform myTransform;
    private Transform penguinTrans;
    public GameObject HopBubbles;
    public bool rainbow;

    private float maxY;
    private Vector2 refVel = Vector2.zero;
    private bool hopping;

    private const float DIST_REQUIRED = 6;
    private const int BASE_LAYER = 0;
    private const float HOP_TIME = 0.9f;
    private const float MAX_BODY_MASS = 1.9f;
    private const float MIN_BODY_MASS = 1.3f;

    private float driftSpeed;

    void Start() 
    {
        animator = GetComponent<Animator>();
        myBody = GetComponent<Rigidbody2D>();
        myTransform = transform;
        penguinTrans = FindObjectOfType<PenguinState>().transform;
        // Hops can start and fire only while the jellyfish is below this height, 5 units under the
        // water line.
        maxY = WorldDefiners.GetWaterLine() - 5f;
        myBody.mass = Random.Range(MIN_BODY_MASS, MAX_BODY_MASS);
        // With all constraints frozen, the body stays put and FixedUpdate skips the drift until a
        // Water trigger loosens them.
        myBody.constraints = RigidbodyConstraints2D.FreezeAll;
        // Drift speed: random vertical velocity, between -1.5 and 1.2, eased toward
        // each physics step.
        driftSpeed = Random.Range(-1.5f, 1.2f);
    }

    void Update()
    {
        if (myTransform.position.y < maxY) 
        {
            TryStartHop();
        }
        if (hopping)
            Hop();
    }

    void FixedUpdate()
    {
        if(myBody.constraints != RigidbodyConstraints2D.FreezeAll)
            myBody.velocity = Vector2.SmoothDamp(myBody.velocity, new Vector2(0, driftSpeed), ref refVel, 0.3f);
        // Every physics step clamps the height to between 4 above the bottom and 2 below the water
        // line, so even a hop at HOP_SPEED cannot carry it above that band.
        float currY = Mathf.Clamp(myTransform.position.y, WorldDefiners.GetBotOffWorld() + 4, WorldDefiners.GetWaterLine() - 2);
        myTransform.position = new Vector2(myTransform.position.x, currY);
    }

    private void TryStartHop()
    {
        // Only the x positions are compared, so the penguin's height does not matter.
        if (Vector2.Distance(new Vector2(myTransform.position.x, 0), new Vector2(penguinTrans.position.x, 0)) < DIST_REQUIRED && maxHops > 0 && !hopping)
        {
            if (animator.GetCurrentAnimatorStateInfo(BASE_LAYER).IsTag("Jellyfish_Swim"))
            {
                if (animator.GetCurrentAnimatorStateInfo(BASE_LAYER).normalizedTime >= HOP_TIME)
                {
                    hopping = true;
                    animator.Play("ANIM_JellyfishHop");
                    // A hop is counted when it starts, so with maxHops 2 a third attempt is
                    // refused even if a hop never launched.
                    maxHops--;
                }
            }
        }
    }

    private void Hop()
    {
        if (myTransform.position.y < maxY)
        {
            if (animator.GetCurrentAnimatorStateInfo(BASE_LAYER).IsTag("Jellyfish_Hop"))
            {
                if (animator.GetCurrentAnimatorStateInfo(BASE_LAYER).normalizedTime >= HOP_TIME)
                {
                    // Besides the upward speed, this also gives a small push of 1 to the right.
                    myBody.velocity = new Vector2(1, HOP_SPEED);
                    hopping = false;
                    Instantiate(HopBubbles, myTransform.position, HopBubbles.transform.rotation);
                }
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Water")
        {
            // Leaving only rotation frozen releases the position, which allows drifting and
            // hopping.
            myBody.constraints = RigidbodyConstraints2D.FreezeRotation;
        }

        if(rainbow)
        {
            if (collision.tag == "Player")
            {
                LevelControl.AddCoins(50);

                StatContoller.IncreaseStats(StatContoller.STAT_LIST.RAINBOW_JELLYFISH_FOUND, 1);
            }
        }
    }
}
