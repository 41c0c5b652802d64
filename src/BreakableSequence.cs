/*
 * Drives a broken-ice block. It spawns its top and bottom break animators, kills the player on
 * contact unless they are sliding or jumping, and chains breaking with the block on its left.
 * Start links previousBlock to that neighbour's top animator, but only when the floor from
 * GetLeftMostFloor is also a broken floor. Each frame, Update breaks this block once the neighbour
 * passes its break point, or breaks the neighbour once this block passes first. AnimDestroy also
 * destroys the last obstacle recorded on top.
 */
using UnityEngine;

public class BreakableSequence : MonoBehaviour
{
    private PenguinActions penguinActions;

    public BRAnimationController MyAnimator;
    public GameObject MyBottom;
    public BRAnimationController MyBottomAnimator;

    private BRAnimationController previousBlock;

    private const bool BOTTOM = true;
    private bool penguinCalled;
    public bool destroyed;
    private ObstacleOptions ObsOnTop;

    private void Start()
    {
        // The prefab references are replaced by live copies parented to the floor, so every later
        // Activate call acts on the scene instances.
        MyAnimator = Instantiate(
            MyAnimator,
            transform.position,
            MyAnimator.transform.rotation,
            transform.parent);
        MyBottomAnimator = Instantiate(
            MyBottomAnimator,
            MyBottom.transform.position,
            MyBottomAnimator.transform.rotation,
            transform.parent);


        FloorSettings myParent = GetComponentInParent<FloorSettings>();

        GameObject previousFloor = myParent.GetLeftMostFloor();
        
        if(previousFloor != null && previousFloor.GetComponent<FloorSettings>().type == FloorInformation.FType.BROKEN_FLOOR)
        {
            previousBlock = previousFloor.GetComponentInChildren<BreakableSequence>().MyAnimator;
        }

        // End pieces narrow the trigger to width 1 and shift it over the remaining ice: offset 1.5
        // for LEFT, 0.5 for RIGHT.
        if (myParent.EndingSide != FloorSettings.Side.NONE)
        {
            CapsuleCollider2D myCollider = GetComponent<CapsuleCollider2D>();
            myCollider.size = new Vector2(1f, myCollider.size.y);

            if(myParent.EndingSide == FloorSettings.Side.LEFT)
            {
                myCollider.offset = new Vector2(1.5f, myCollider.offset.y);
            }
            else
            {
                myCollider.offset = new Vector2(0.5f, myCollider.offset.y);
            }
        }
    }

    private void Update()
    {
        if(previousBlock != null)
        {
            // The neighbour is checked first, so when both have passed, this block breaks rather
            // than re-activating the neighbour.
            if (previousBlock.canBreakNext)
            {
                AnimDestroy();
                return;
            }
            if (MyAnimator.canBreakNext)
            {
                previousBlock.Activate();
                return;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            penguinActions = collision.GetComponent<PenguinActions>();
            // Only players that are neither sliding nor jumping break the block and die.
            if (!GetCheckSlide() && !GetCheckJump())
            {
                CallPenguin();
            }
        }

        // Only the most recent obstacle to enter is kept, and AnimDestroy destroys that one.
        if(collision.tag == "Obstacle")
        {
            ObsOnTop = collision.GetComponent<ObstacleOptions>();
        }
    }

    private bool GetCheckSlide()
    {
        return penguinActions.GetState() == PenguinState.State.SLIDE;
    }

    private bool GetCheckJump()
    {
        return penguinActions.GetState() == PenguinState.State.JUMP;
    }

    private void CallPenguin()
    {
        // Re-entering the trigger does not kill the player a second time.
        if (penguinCalled) return;
        AnimDestroy();

        penguinActions.KillPenguin();
        penguinCalled = true;
    }

    private void AnimDestroy()
    {
        if(ObsOnTop != null)
        {
            ObsOnTop.DestroyObs();
        }

        MyAnimator.Activate();
        MyBottomAnimator.Activate();
    }
}
