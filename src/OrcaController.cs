/*
 * Drives an orca in two phases, selected by canReturn. First it swims in from the left edge to
 * just behind the penguin, waits 4 to 7 seconds while tracking the penguin's height, then moves
 * right across the penguin and off the right edge. After that it unflips its sprite, turns on
 * MoveWithLevel a second later, and lunges left toward the penguin once near the screen, stopping
 * past the penguin's starting x. Lunges and tracking only run while the penguin is below the water
 * line and not dead, and LateUpdate clamps position and tilt after all movement.
 */
using UnityEngine;

public class OrcaController : MonoBehaviour
{
    //Movement parameters
    Transform myTransform;
	Transform penguinTransform;
    Rigidbody2D myBody;

    PenguinActions penguinActions;

    Animator myAnimator;

    const int LEFT = -1, RIGHT = 1, STILL = 0, REGULAR = 1;
    Vector2 ReferenceVelocity = Vector2.zero;
    float ReferenceAngle;
    const float X_SPD = 3;
    float Y_SPD = 10;

    float spriteSize;

    bool launched, relaxed;
    bool canReturn;

    float cameraRight, WATER_LINE, BOTTOM_LINE, PENGUIN_X;

    
    /// <summary>
    /// Seconds between leaving the right edge and enabling MoveWithLevel.
    /// </summary>
    const float WAIT_LEFT_ATTACK = 1;

    bool moveToRight, launchRight;
    bool movingInitial;
    float initialX;

    /// <summary>
    /// Half the starting gap to the penguin, so the approach to initialX takes under two seconds.
    /// </summary>
    float XReachSpd;

    float timeToAttack;
    const float TIME_TO_ATTK_MIN = 4, TIME_TO_ATTK_MAX = 7, MOVE_RIGHT_SPD = 5;


    //Initialize movable parameters
    void Awake(){
        myTransform = transform;
        spriteSize = GetComponent<SpriteRenderer>().sprite.bounds.size.x;
        // Starts one sprite width left of the screen's left edge, keeping its own y.
        Vector2 pos = new Vector2(Camera.main.ViewportToWorldPoint(new Vector3(0, 0)).x - spriteSize, myTransform.position.y);
        myTransform.position = pos;
        myAnimator = GetComponent<Animator>();
        myBody = GetComponent<Rigidbody2D>();
    }

    void Start(){
        penguinTransform = FindObjectOfType<PenguinState>().transform;

		cameraRight = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, 0)).x;//Camera Right
        // Kept 3 units below the water line and 3 above the bottom so the sprite never pokes out
        // of the water band; ClampPositions enforces this every frame.
        WATER_LINE = WorldDefiners.GetWaterLine()-3;
        BOTTOM_LINE = WorldDefiners.GetBotOffWorld()+3;

        PENGUIN_X = penguinTransform.position.x;

        penguinActions = penguinTransform.GetComponent<PenguinActions>();

        // Off during the first phase so level scrolling doesn't move the orca; ActivateMove turns
        // it back on.
        GetComponent<MoveWithLevel>().enabled = false;
        // Approach target: half a sprite plus one penguin width left of the penguin.
        initialX = penguinTransform.position.x - spriteSize/2 - penguinActions.GetSize().x;

        XReachSpd = (penguinTransform.position.x-myTransform.position.x)/2f;
    }

    void Update(){
        if(canReturn){
            ReturnLeft();
        }else{
            MoveRight();
        }
    }

    void MoveRight(){
        if(penguinTransform.position.y < WorldDefiners.GetWaterLine() && penguinActions.GetState() != PenguinState.State.DEAD)
		{
            if(!moveToRight){
                MoveToInitial();
                Move(STILL, REGULAR);
            }else{
                if(timeToAttack>0){
                    timeToAttack -= Time.deltaTime;
                    Move(STILL, REGULAR);
                    // Attack starts 1.2 seconds before the lunge, or at once if the game stops,
                    // but the lunge still waits for the timer; launchRight stops the bool from
                    // being set again.
                    if((timeToAttack <= 1.2f && !launchRight) || LevelControl.gameSpeed <= 0){
                        myAnimator.SetBool("Attack", true);    
                        launchRight = true;
                    }
                }else{
                    LaunchRight();
                }
            }
		}else{
            PenguinOutOfWater();            
        }
    }

    /* Handles cases where penguin left the water */
    void PenguinOutOfWater(){
        // Acts only after MoveToInitial has run once. Here launchRight gates LaunchRight, so a
        // stopped game launches right away, and Attack is not set on this path.
        if(movingInitial){
            if(!moveToRight){
            //Try to move to initial
                MoveToInitial();
                Move(STILL,STILL);
            }else{
                if(!launchRight){
                //If not launched
                    if(LevelControl.gameSpeed <= 0){
                    //If game does not continue
                        launchRight = true;
                        //Launch when game is paused
                    }
                    if(timeToAttack>0)
                    //Count until attack time reaches
                        timeToAttack-=Time.deltaTime;
                    else
                    //Launch right once attack time is reached
                        launchRight = true;
                }else{
                //If attack launched, attack
                    LaunchRight();
                }
            }        
        }
    }

    void LaunchRight(){
        // Cleared because this phase moves the transform directly at 5 units per second.
        myBody.velocity = Vector2.zero;
        if(myTransform.position.x < penguinTransform.position.x){
            // Switches to Relax on the frame whose step carries the orca past the penguin.
            if(myTransform.position.x+MOVE_RIGHT_SPD*Time.deltaTime > penguinTransform.position.x){
                myAnimator.SetBool("Relax", true);
                myAnimator.SetBool("Attack", false);
            }
        }
        // Keeps moving until a full sprite width past the right edge, then hands over to
        // ReturnLeft.
        if(myTransform.position.x < cameraRight + spriteSize){
            myTransform.position += new Vector3(MOVE_RIGHT_SPD * Time.deltaTime, 0);
        }else{
            GetComponent<SpriteRenderer>().flipX = false;
            canReturn = true;
            myAnimator.SetBool("Relax", false);
            Invoke("ActivateMove", WAIT_LEFT_ATTACK);
            // Slower vertical tracking for the second phase, the same speed the seal uses.
            Y_SPD = 7;
        }
    }

    void MoveToInitial(){
        movingInitial = true;
        // 0.1 units of tolerance; on arrival the attack timer is drawn and moveToRight ends the
        // approach.
        if(myTransform.position.x-0.1f < initialX){
            myTransform.position += new Vector3(XReachSpd * Time.deltaTime, 0);
        }else{
            timeToAttack = Random.Range(TIME_TO_ATTK_MIN, TIME_TO_ATTK_MAX);
            moveToRight = true;
        }    
    }

    void ReturnLeft(){
        if(penguinTransform.position.y < WorldDefiners.GetWaterLine() && penguinActions.GetState() != PenguinState.State.DEAD)
		{
            if(!launched){
                CheckLaunch();
            }else{
                if(!relaxed){
                    Launch();
                }
            }
		}else{
            // Relax is set once, and clearing launched lets CheckLaunch start another lunge if the
            // penguin goes back under.
            if(!relaxed && launched){
                relaxed = true;
                myAnimator.SetBool("Relax", true);
                myAnimator.SetBool("Attack", false);
                launched = false;
            }
            // Drifts left without vertical tracking while the tilt eases back to zero.
            Move(LEFT,STILL);
            
        }
    }

    void LateUpdate(){
        ClampPositions();
    }

    /* Moves after animation has finished */
    void Launch(){
        if(myTransform.position.x > PENGUIN_X){
            Move(LEFT,REGULAR);
        }else{
            relaxed = true;
            myAnimator.SetBool("Attack", false);
            myAnimator.SetBool("Relax",true);
        }
    }

    void Move(int XDirection, int YDirection){
        Vector2 targetVelocity = new Vector2(0, 0);
        // The target stays zero while the penguin is within 0.5 units vertically, so the orca also
        // slows horizontally inside that band.
        if(penguinTransform.position.y + 0.5f < myTransform.position.y)
			targetVelocity = new Vector2(XDirection * X_SPD, -Y_SPD*YDirection);
		else if(penguinTransform.position.y - 0.5f > myTransform.position.y)
			targetVelocity = new Vector2(XDirection * X_SPD, Y_SPD*YDirection);

        if(YDirection!=STILL){//if orca is not relaxed
            Quaternion lookRotation = Quaternion.LookRotation(penguinTransform.position - myTransform.position, Vector3.up);
            // Only the z part of the look rotation is kept, tilting the sprite toward the penguin
            // in 2D. ClampPositions then limits this tilt.
            transform.rotation = new Quaternion(0, 0, lookRotation.z, Quaternion.identity.w);
        }else if(!Mathf.Approximately(myTransform.rotation.z, 0))
            transform.rotation = new Quaternion(0, 0, Mathf.SmoothDamp(myTransform.rotation.z, 0, ref ReferenceAngle, 0.5f), Quaternion.identity.w);
		
		// ReferenceVelocity carries the damping state between frames.
		myBody.velocity = Vector2.SmoothDamp(myBody.velocity, targetVelocity, ref ReferenceVelocity, 0.25f);
    }

    void ClampPositions(){
        myTransform.position = new Vector2(myTransform.position.x, Mathf.Clamp(myTransform.position.y, BOTTOM_LINE, WATER_LINE));
        if(myTransform.position.y > WATER_LINE || myTransform.position.y < BOTTOM_LINE || myTransform.position.x < PENGUIN_X)
            transform.rotation = new Quaternion(0, 0, Mathf.SmoothDamp(myTransform.rotation.z, 0, ref ReferenceAngle, 0.5f), Quaternion.identity.w);
        // The z component is scaled by 180 and limited to ±35, e.g. z 0.3 gives 54, clamped to 35,
        // stored as about 0.194.
        transform.rotation = new Quaternion(0,0,Mathf.Clamp(myTransform.rotation.z*180, -35, 35)/180, Quaternion.identity.w);
    }

    void ActivateMove(){
        GetComponent<MoveWithLevel>().enabled = true;
    }

    void CheckLaunch(){
        // Fires once the center is within a third of a sprite of the right edge and still right of
        // PENGUIN_X.
        if(myTransform.position.x - spriteSize / 3 <= cameraRight){
            if(myTransform.position.x > PENGUIN_X){
                myAnimator.SetBool("Attack", true);
                myAnimator.SetBool("Relax", false);
                launched = true;
                relaxed = false;
            }
        }
    }

}
