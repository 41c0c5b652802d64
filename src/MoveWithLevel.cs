/*
 * Scrolls an object left with the level, either by setting Rigidbody2D velocity each frame or,
 * when TransformMovement is set, by shifting its position each physics step. ActivateSpecialSpeed
 * switches velocity mode to a set speed, and SetAlignment makes LateUpdate keep the object at most
 * one block width right of a neighbour.
 */
using UnityEngine;

//This object handles the movement coming from the level's speed
public class MoveWithLevel : MonoBehaviour
{
    public float TransformMultiplier = 1.0f;

    private Rigidbody2D myBody;
    private Transform myTransform;

    public bool TransformMovement;
    /// <summary>
    /// Set by either ActivateSpecialSpeed overload; the two-argument one leaves moveAgainst at its
    /// previous value.
    /// </summary>
    private bool setSpecialSpeed;

    private float specialSpeed;
    private bool moveAgainst;

    private bool StaticSpeed;
    private LevelControl myLevel;

    private bool movementOff;

    private GameObject leftMostObject;
    private float BlockWidth;
    


    void Start()
    {
        myBody = GetComponent<Rigidbody2D>();
        myTransform = GetComponent<Transform>();
        myLevel = FindObjectOfType<LevelControl>();
    }

    void Update()
    {
        if(!TransformMovement && !movementOff)
        {
            if(!setSpecialSpeed)
            {
                myBody.velocity = new Vector3(-LevelControl.gameSpeed, myBody.velocity.y);
            }
            else
            {
                // Level speed over regular speed, floored at 1: level 12 and regular 8 give 1.5,
                // so a special speed of 4 becomes 6, while a slowdown never shrinks it.
                float ratio = 1;
                if(myLevel.GetCurrentSpeed() > 0)
                {
                    ratio = LevelControl.gameSpeed / myLevel.GetCurrentSpeed();
                }
                if(ratio < 1)
                {
                    ratio = 1f;
                }
                if(StaticSpeed)
                {
                    myBody.velocity = new Vector3(-specialSpeed * ratio, myBody.velocity.y);
                }
                else if(moveAgainst)
                {
                    // While the level runs more than 0.1 below regular speed the object moves
                    // right, otherwise left.
                    if(LevelControl.gameSpeed < myLevel.GetCurrentSpeed() - .1f)
                    {
                        myBody.velocity = new Vector3(specialSpeed * ratio, myBody.velocity.y);
                    }
                    else
                    {
                        myBody.velocity = new Vector3(-specialSpeed * ratio, myBody.velocity.y);
                    }
                }
                else
                {
                    // Level speed plus the extra speed, not scaled by the ratio: 8 and 2 give -10.
                    myBody.velocity = new Vector3(-LevelControl.gameSpeed - specialSpeed, myBody.velocity.y);
                }
            }
        }
        else if(movementOff)
        {
            // Only rightward motion is stopped; leftward or vertical motion from physics is left
            // alone.
            if(myBody.velocity.x > 0)
            {
                myBody.velocity = new Vector2(0,0);
            }
        }
    }

    void FixedUpdate()
    {
        if(TransformMovement && !movementOff)
        {
            // At speed 10, a 0.02 physics step and multiplier 1, the object moves 0.2 units per
            // step.
            myTransform.position -= new Vector3(LevelControl.gameSpeed * Time.fixedDeltaTime * TransformMultiplier, 0);
        }
    }

    public void ActivateSpecialSpeed(float speed, bool staticSpeed)
    {
        StaticSpeed = staticSpeed;
        specialSpeed = speed;
        setSpecialSpeed = true;
    }

    public void ActivateSpecialSpeed(float speed, bool staticSpeed, bool moveAgainst)
    {
        StaticSpeed = staticSpeed;
        this.moveAgainst = moveAgainst;
        specialSpeed = speed;
        setSpecialSpeed = true;
    }

    public void TurnMovementOff(bool set)
    {
        movementOff = set;
        if(set)
        {
            myBody.velocity = new Vector2(0,0);
        }
    }

    public void SetAlignment(GameObject leftNeighbour, float width)
    {
        leftMostObject = leftNeighbour;
        BlockWidth = width;
    }

    void LateUpdate()
    {
        if(leftMostObject == null)
        {
            return;
        }
        // LateUpdate runs after every Update, so the clamp applies after this frame's movement: a
        // neighbour at 5 and width 3 cap x at 8.
        if(myTransform.position.x > leftMostObject.transform.position.x  + BlockWidth)
        {
            myTransform.position = new Vector2(leftMostObject.transform.position.x + BlockWidth, transform.position.y);
        }
    }
        
}
