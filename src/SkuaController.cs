/*
 * Flies in at a fixed height and dives at the penguin. The dive starts when the skua is between
 * 75% of the screen width and one sprite width past that point, and the penguin is neither dead
 * nor in water; it ends at 55% of the screen width at height 0. StartAttack stops level movement
 * and records the start and target points. FlyDown moves between them over 0.7 seconds, but only
 * while the animator is in a state tagged FlyDown. FinishAttack then switches the animation flags
 * once and turns movement back on with a special speed.
 */
using UnityEngine;

public class SkuaController : MonoBehaviour
{

    private Transform myTransform;
    private PenguinActions penguinActions;
    private Animator animator;
    private MoveWithLevel myMove;

    private const float INITIAL_Y = 4.5f;
    private const float FINAL_Y = 0f;

    private float FINAL_X = 4;

    private float attackStartX;

    private float spriteSize;

    private bool startAttack;
    private bool doneFlyDown;
    private bool finishedAttack;


    private Vector2 initialPos;
    private Vector2 targetPos;

    private const float flyDownTime = 0.7f;
    private float currentFlyTime;


    // Use this for initialization
    void Start ()
    {
        myTransform = transform;
        myTransform.position = new Vector3(myTransform.position.x, INITIAL_Y);
        // Detaching keeps the world position but stops the skua following a parent's movement.
        myTransform.parent = null;

        attackStartX = Camera.main.ViewportToWorldPoint(new Vector3(0.75f, 0, 0)).x;
        FINAL_X = Camera.main.ViewportToWorldPoint(new Vector3(0.55f, 0, 0)).x;

        spriteSize = GetComponent<SpriteRenderer>().sprite.bounds.size.x;
        penguinActions = FindObjectOfType<PenguinActions>();
        animator = GetComponent<Animator>();
        myMove = GetComponent<MoveWithLevel>();
        myMove.ActivateSpecialSpeed(2f,false);
    }
	
	// Update is called once per frame
	void Update ()
    {
	    if(myTransform.position.x > attackStartX)
        {
            // The !startAttack check keeps the attack from restarting on later frames inside this
            // window.
            if (myTransform.position.x < attackStartX + (spriteSize) && penguinActions.GetState() != PenguinState.State.DEAD && penguinActions.GetState() != PenguinState.State.WATER && !startAttack)
            {
                StartAttack();
            }
        }        

        if(startAttack)
        {
            FinishAttack();
        }
	}

    void FinishAttack()
    {
        if (!doneFlyDown)
        {
            FlyDown();
        }
        else if (!finishedAttack)
        {
            animator.SetBool("InitialAttack", false);
            animator.SetBool("Finish", true);
            finishedAttack = true;
            myMove.TurnMovementOff(false);
            myMove.ActivateSpecialSpeed(3f, false);
        }
    }

    void StartAttack()
    {
        startAttack = true;
        animator.SetBool("InitialAttack", true);
        myMove.TurnMovementOff(true);
        targetPos = new Vector2(FINAL_X, FINAL_Y);
        initialPos = myTransform.position;
    }

    void FlyDown()
    {
        // Progress pauses until the FlyDown animation state is active, which keeps the movement in
        // step with the animation.
        if (!animator.GetCurrentAnimatorStateInfo(0).IsTag("FlyDown"))
            return;

        // This fraction runs from 0 to 1 over 0.7 seconds; at 60 fps each frame adds about 0.024,
        // so the dive takes about 42 frames.
        currentFlyTime += Time.deltaTime / flyDownTime;

        myTransform.position = Vector2.Lerp(initialPos, targetPos, currentFlyTime);

        if (currentFlyTime >= 1f)
            doneFlyDown = true;
    }
}
