/*
 * Lets the eel wait until the penguin is within 16 units horizontally and 6 vertically, then
 * starts the launch animation. Once that animation is 90% through, or if the animator is not in
 * the launch state, the eel switches to steering. Update chooses between this trigger sequence and
 * Move, and does neither once the penguin is dead. LateUpdate runs after each frame's movement: it
 * keeps the height between the bottom and water lines and limits the tilt.
 */
using UnityEngine;

/// <summary>
/// Enemy swimming-through. Launches from below, and continues to follow Penguin for a certain distance.
/// </summary>
public class EelController : MonoBehaviour
{
    private Transform myTransform;
    private Transform penguinTransform;
    private PenguinActions penguinActions;
    private Rigidbody2D myBody;
    public Animator myAnimator;

    private bool launched;
    private bool move;

    private const int BASE_LAYER = 0;
    private const float MOVE_START_TIME = 0.9f;

    private Vector2 distanceToPenguin = new Vector2(16, 6);

    private float WATER_LINE;
    private float BOTTOM_LINE;
    private float PENGUIN_X;
    float X_SPD = 5f, Y_SPD = 5f, ReferenceAngle;
    Vector2 ReferenceVelocity = Vector2.zero;

    void Start()
    {
        myTransform = transform;
        penguinTransform = FindObjectOfType<PenguinState>().transform;
        penguinActions = penguinTransform.GetComponent<PenguinActions>();
        myBody = GetComponent<Rigidbody2D>();
        // The eel's height band runs from 1 unit above the bottom to 2 units below the water line.
        WATER_LINE = WorldDefiners.GetWaterLine() - 2;
        BOTTOM_LINE = WorldDefiners.GetBotOffWorld() + 1;
        // This is captured once at Start: the penguin's x at that moment minus half the eel's
        // sprite width.
        PENGUIN_X = penguinTransform.position.x - GetComponent<SpriteRenderer>().sprite.bounds.size.x / 2;
    }

    private void Update()
    {
        if (penguinActions.GetState() == PenguinState.State.DEAD)
            return;

        if (move)
            Move();
        else
            EelSequence();        
    }

    void LateUpdate() 
    {
        ClampPositions();
    }

    private void EelSequence() 
    {
        //If distance between penguin and emel is small enough, start launching animation.
        if (Mathf.Abs(penguinTransform.position.x - myTransform.position.x) < distanceToPenguin.x) 
        {
            if (Mathf.Abs(penguinTransform.position.y - myTransform.position.y) < distanceToPenguin.y && !launched) 
            {
                launched = true;
                myAnimator.SetBool("Launch", true);
            }
        }

        if (launched && !move) 
        {
            // If the animator is not in a state tagged Eel_Launch, movement starts at once without
            // waiting for the animation.
            if (myAnimator.GetCurrentAnimatorStateInfo(BASE_LAYER).IsTag("Eel_Launch")) 
            {
                if (myAnimator.GetCurrentAnimatorStateInfo(BASE_LAYER).normalizedTime >= MOVE_START_TIME) 
                {
                    move = true;
                }
            } 
            else 
            {
                move = true;
            } 
        }
    }

    private void ClampPositions()
    {
        myTransform.position = new Vector2(myTransform.position.x, Mathf.Clamp(myTransform.position.y, BOTTOM_LINE, WATER_LINE));

        // At either height limit, or once the eel is left of the recorded penguin x, the
        // rotation's z component is eased toward zero to level the eel out.
        if (myTransform.position.y >= WATER_LINE || myTransform.position.y <= BOTTOM_LINE || myTransform.position.x < PENGUIN_X)
        {
            transform.rotation = new Quaternion(0f, 0f, Mathf.SmoothDamp(myTransform.rotation.z, 0f, ref ReferenceAngle, 0.4f), Quaternion.identity.w);
        }
        // Writing z directly with w fixed at 1 and clamping z×180 to [-45, 0] keeps z in [-0.25,
        // 0]; for example, z -0.4 gives -72, which is clamped to -45 and becomes -0.25.
        transform.rotation = new Quaternion(0f, 0f, Mathf.Clamp(myTransform.rotation.z * 180f, -45f, 0f) / 180f, Quaternion.identity.w);
    }

    private void Move() 
    {
        // The eel always swims left at 5. It adds a vertical speed of 5 only when the penguin is
        // more than 0.5 units above or below it, which leaves a dead zone that stops it jittering.
        Vector2 targetV = new Vector2(-X_SPD, 0);
        if (penguinTransform.position.y + 0.5f < myTransform.position.y)
        {
            targetV = new Vector2(-X_SPD, -Y_SPD);
        }
        else if (penguinTransform.position.y - 0.5f > myTransform.position.y)
        {
            targetV = new Vector2(-X_SPD, Y_SPD);
        }

        Quaternion tiltRot = Quaternion.LookRotation(penguinTransform.position - myTransform.position, Vector3.up);
        transform.rotation = new Quaternion(0f, 0f, tiltRot.z, Quaternion.identity.w);
        // The velocity is eased toward the target over about 0.25 seconds, so changes of direction
        // bend smoothly.
        myBody.velocity = Vector2.SmoothDamp(myBody.velocity, targetV, ref ReferenceVelocity, 0.25f);
    }
}
