using UnityEngine;
using UnityEngine.EventSystems;


/// <summary>
/// Reads taps as mouse buttons: button 0 is a single touch and button 1 a second touch, so jump,
/// slide and swim all come from Input mouse state.
/// </summary>
public class PenguinPhysics : MonoBehaviour
{
    //Components & Variables for Local Use
    Rigidbody2D myBody;
    PenguinState state;
    PenguinActions myActions;
    Transform myTransform;
    LevelControl levelController;
    FrozenOverlayController overlayController;
    Camera myCam;

    //Constants
    const int SINGLE_TAP = 0, DOUBLE_TAP = 1;
    /// <summary>
    /// Speeds are in world units per second; ACTIVATE_WATER_TIME is in seconds and SWIM_DAMP is the
    /// SmoothDamp time in seconds.
    /// </summary>
    const float NO_HORZ_MOVEMENT = 0f, ACTIVATE_WATER_TIME = .3f, WATER_JUMP_OUT_SPEED = 22f, SLIDING_JUMP_SPEED = 22f, SWIM_DAMP = .2f;
    /// <summary>
    /// MIN_OXYGEN doubles as the floor oxygen is clamped to and the scale factor applied to the
    /// computed jump speed.
    /// </summary>
    const float MAX_JUMP_DISTANCE = 2.5f, MAX_OXYGEN = 100f, MIN_OXYGEN = .75f;

    //Jumping 
    float jumpDistance;

    //Movement Booleans
    [HideInInspector]
    public bool canJump, canSwim, isSliding;

    /// <summary>
    /// Only used once SetInitialX has run; until then the penguin's x is not pinned.
    /// </summary>
    float CurrX;
    bool penguinInPosition = false;

    //used for smoothing, do not have to instantiate
    Vector2 ReferenceVelocityGrav = Vector2.zero, ReferenceVelocity = Vector2.zero;

    //Center of Screen
    float waterLineY;

    //for changing jump speeds based on the game speed
    float gameSpeedRange, initialGravityScale, currentGravity, JUMP_SPEED = 13f;
    /// <summary>
    /// Seconds between gravity updates; the first update waits this long, so gravity stays at its
    /// initial scale for the first five seconds.
    /// </summary>
    float updateGravityRate = 5f;

    //Gravity
    bool gravityOff = false;

    //Swimming
    bool swim = false;

    //Oxygen Counter
    public float oxygen = 100f, OXYGEN_DEC = 1.5f, OXYGEN_INC = 15f;
    public bool oxygenOn = true;

    void Start()
    {
        // Swim reads this camera to turn the touch into a world y.
        myCam = Camera.main;

        //Assigning Components
        myBody = GetComponent<Rigidbody2D>();
        state = GetComponent<PenguinState>();
        myTransform = GetComponent<Transform>();
        myActions = GetComponent<PenguinActions>();

        //Game Controller
        levelController = FindObjectOfType<LevelControl>();

        //Water Physics
        waterLineY = WorldDefiners.GetWaterLine();

        //Overlay
        overlayController = FindObjectOfType<FrozenOverlayController>();

        //Jump Physics
        float SINGLE_JUMP_HEIGHT = 1f;
        // Must run after myBody is assigned, because it reads the body's gravityScale.
        JUMP_SPEED = CalculateJumpSpeed(SINGLE_JUMP_HEIGHT);
        // Kept so gravity scaling always starts from the inspector value, not from a value already
        // changed in water.
        initialGravityScale = myBody.gravityScale;
        currentGravity = initialGravityScale;

        //Adds to the base gravity depending on the level speed
        gameSpeedRange = levelController.MaxGameSpeed - levelController.InitialGameSpeed;
    }

    /// <summary>
    /// Order matters: oxygen is checked before input, so a penguin killed this frame still has its
    /// input read once.
    /// </summary>
    void Update()
    {
        //Oxygen Updates
        CheckOxygen();

        //When Penguin Underwater, Activate Swim
        if (state.myState == PenguinState.State.WATER && !canSwim && !IsInvoking("ActivateSwim"))
        {
            //To prevent a bug where penguin instantly jumps to water surface, 
            //We activate swim only if we stay in the water for 0.3 seconds
            Invoke("ActivateSwim", ACTIVATE_WATER_TIME);
        }

        //Resetting CanJump is mouse isn't being pressed to allow for 1 jump at a time
        if ((Input.GetMouseButtonUp(SINGLE_TAP) || Input.GetMouseButtonUp(DOUBLE_TAP)))
        {
            // A released touch ends the jump at once, so holding longer is what makes a jump
            // higher.
            canJump = false;
            // Runs two physics steps later so it can see whether the penguin landed in the
            // meantime.
            Invoke("TurnJumpOff", Time.fixedDeltaTime * 2);
        }

        // Starts the repeating gravity update once and never again while it is scheduled.
        if (!IsInvoking("UpdateGravityWithGameSpeed"))
        {
            InvokeRepeating("UpdateGravityWithGameSpeed", updateGravityRate, updateGravityRate);
        }

        // While locked, no input is read and swimming stops.
        if (!state.GetLocked())
        {
            // A held second touch takes priority, so single-tap jumping and swimming are skipped
            // while sliding.
            if (!GetTouchTwoTap())
            {
                //Movement Controls
                GetTouchOneTap();
            }
            else
            {
                swim = false;
            }
        }
        else
        {
            swim = false;
        }
    }

    /// <summary>
    /// Called once the penguin reaches its run position; LateUpdate then holds x at this value
    /// every frame.
    /// </summary>
    public void SetInitialX(float x)
    {
        CurrX = x;
        penguinInPosition = true;
    }

    /// <summary>
    /// Adds up to 0.6 to the initial gravity scale, linear in speed. Example: initial 3, speeds
    /// from 10 to 20, current 15 gives 3 + 0.6 * 5 / 10 = 3.3. Divides by zero if MaxGameSpeed
    /// equals InitialGameSpeed.
    /// </summary>
    void UpdateGravityWithGameSpeed()
    {
        currentGravity = initialGravityScale + (0.6f) * (levelController.GetCurrentSpeed() - levelController.InitialGameSpeed) / gameSpeedRange;

        // In water only currentGravity is stored; CheckWaterPhysics applies it on leaving the
        // water.
        if (!gravityOff)
        {
            myBody.gravityScale = currentGravity;
        }
    }

    /// <summary>
    /// Runs after physics has moved the body, so any horizontal drift is undone before rendering.
    /// </summary>
    void LateUpdate()
    {
        if (penguinInPosition)
        {
            myTransform.position = new Vector3(CurrX, myTransform.position.y, myTransform.position.z);
        }

        CheckWaterPhysics();
    }

    /// <summary>
    /// Swim movement goes through MovePosition, so it runs in the physics step.
    /// </summary>
    void FixedUpdate()
    {
        //Water Physics
        if (swim)
        {
            SwimPhysics();
        }
    }


    //pretty much double tap on mobile
    bool GetTouchTwoTap()
    {
        // Sliding lasts as long as the second touch is held; isSliding is cleared the first frame
        // it is not.
        if (Input.GetMouseButton(DOUBLE_TAP))
        {
            Slide();
            return true;
        }
        else
        {
            isSliding = false;
        }

        //When Second touch is taken off and Penguin is grounded, he jumps out of the slide
        if (Input.GetMouseButtonUp(DOUBLE_TAP) && state.grounded)
        {
            // Releasing the slide on the ground launches a jump at a fixed speed instead of the
            // held-jump speed.
            JumpSpecial(SLIDING_JUMP_SPEED);
        }

        return false;
    }

    //single tap on mobile
    void GetTouchOneTap()
    {
        //Can Only Jump on Ground or When Already Jumping and we Start Falling
        if (state.myState == PenguinState.State.GROUND)
        {
            // canJump is set again on every grounded frame, so the next touch can start a fresh
            // jump.
            canJump = true;
        }

        // Once airborne and not rising, such as falling or sliding off a ledge, no new jump can
        // start until landing.
        if (!state.grounded && state.myState != PenguinState.State.JUMP)
        {
            canJump = false;
        }

        //When Touch and Can Jumps, Jump
        if (Input.GetMouseButton(SINGLE_TAP))
        {
            if (state.myState == PenguinState.State.WATER)
            {
                swim = true;
            }
            else
            {
                swim = false;
                if (canJump)
                {
                    // Jump returns false when MAX_JUMP_DISTANCE is reached, which ends the held
                    // jump until the next landing.
                    canJump = Jump();
                }
            }
        }
        else
        {
            swim = false;
        }
    }

    //Remove Gravity when Water is Touched
    void CheckWaterPhysics()
    {
        // Only the first water frame turns gravity off and pushes down; after that the velocity
        // just damps toward zero.
        if (state.myState == PenguinState.State.WATER)
        {
            if (!gravityOff)
            {
                //When underwater, turn off gravity
                myBody.gravityScale = 0;
                gravityOff = true;

                //Push down quickly to give the appearance of a transition between air and water
                JumpSpecial(-20f);
            }

            //Slowly decrease Velocity
            myBody.velocity = Vector2.SmoothDamp(myBody.velocity, Vector2.zero, ref ReferenceVelocityGrav, SWIM_DAMP);
        }
        else
        {
            // Restores currentGravity, which may have changed while underwater, rather than the
            // value from before the dive.
            if (gravityOff)
            {
                //When we reach land, turn back on Gravity
                myBody.gravityScale = currentGravity;
                gravityOff = false;
            }
        }
    }

    /// <summary>
    /// A held second touch in water calls SwimPhysics right away, so the penguin follows the touch
    /// without the single-tap swim flag.
    /// </summary>
    void Slide()
    {
        isSliding = true;

        //If double press, penguin dives down
        if (state.myState == PenguinState.State.WATER)
        {
            SwimPhysics();
        }

        //If double press and we are on the ground, we slide 
        if (state.myState == PenguinState.State.GROUND)
        {
            // On the ground the slide calls Jump, so a second touch on the ground also gives
            // upward velocity.
            Jump();
        }
    }

    //For the sake of Smoothing the Jump
    //Returns False when Penguin has Jumped Jump Distance
    bool Jump()
    {
        // Each call sets velocity to JUMP_SPEED and adds speed times deltaTime to jumpDistance, so
        // it is meant to be called every frame while the jump is held.
        bool JUMP_CONTINUE = true;
        float resetDistance = 0;
        Vector2 jumpVelocity = new Vector2(0, JUMP_SPEED);

        if (state.myState == PenguinState.State.GROUND)
        {
            //Reset Jump Distance Every Time Penguin Touches the Ground
            jumpDistance = resetDistance;
        }

        // Example: at 20 units/s and 60 fps, 2.5 is reached in about 8 frames.
        if (jumpDistance < MAX_JUMP_DISTANCE)
        {
            //When Jump up and small
            jumpDistance += JUMP_SPEED * Time.deltaTime;
            myBody.velocity = jumpVelocity;

            return JUMP_CONTINUE;
        }
        else
        {
            //When Jump up and large
            jumpDistance = resetDistance;
            return !JUMP_CONTINUE;
        }

    }

    //Jump From Water (Dolphin-like), Sliding, etc.
    public void JumpSpecial(float jumpVelocity)
    {
        // Setting jumpDistance to the maximum stops a held tap from continuing this jump through
        // Jump.
        jumpDistance = MAX_JUMP_DISTANCE;
        Vector2 directionVelocity = new Vector2(0, jumpVelocity);

        myBody.velocity = directionVelocity;
    }





    //This is so that if the Jump Starts but the penguin does not touch the ground in time,
    //The jump is deactivated and the penguin will fall
    void TurnJumpOff()
    {
        if (!state.grounded)
        {
            canJump = false;
        }
    }

    //USE THIS FUNCTION ONLY IF YOU NEED TO ADJUST THE JUMP DISTANCE 
    //IT SHOULD BE CALLED FROM THE START FUNCTION
    //SO THAT IT WILL ONLY ADJUST THE DISTANCE ONCE
    float CalculateJumpSpeed(float newDistance)
    {
        // Works out the launch speed for a peak of newDistance after 0.5 s from h = v*t +
        // 0.5*g*t^2, solved for v. Example: gravity -9.81 and scale 1 gives (1 + 1.226) / 0.5 =
        // 4.45, then * 0.75 = 3.34.
        float yGravity = Physics2D.gravity.y * myBody.gravityScale;

        float currSpeed = newDistance - ((.5f) * yGravity * Mathf.Pow(.5f, 2));
        currSpeed /= .5f;


        return currSpeed * MIN_OXYGEN; //is Time
    }




    //Updates Swim Physics
    //Assumes Penguin is under Water and can Swim
    void Swim()
    {

        //Where the screen was touched
        Vector3 targetPos = new Vector3(myTransform.position.x, myCam.ScreenToWorldPoint(Input.mousePosition).y);

        //Move to the screen Position
        myBody.MovePosition(Vector2.SmoothDamp(myTransform.position, targetPos, ref ReferenceVelocity, SWIM_DAMP));
    }

    /// <summary>
    /// Reschedules itself every 0.02 s while still in water, so it keeps pushing upward until the
    /// water trigger is left.
    /// </summary>
    void JumpOutWater()
    {
        //Keep Jumping out of the Water until you touch the Floor
        //This is because we are jumping out the water really fast,
        //therefore Penguin might think he's grounded because he's still above water after 1 jump
        //If collider touches floor, Jump out of water will stop
        if (Physics2D.Linecast(myTransform.position, new Vector3(myTransform.position.x, 1f),
            1 << LayerMask.NameToLayer("Floor")))
        {
            //But make sure that Penguin isn't moving upwards when at the top surface
            if (myBody.velocity.y > 0)
            {
                // Only upward motion is stopped; a falling penguin keeps its velocity.
                myBody.velocity = Vector2.zero;
            }
        }
        else
        {
            //But if we do not reach the top in time, Penguin slowly enters the water
            canSwim = false;
            // Drops any pending swim activation so the penguin does not start swimming in the
            // middle of leaving the water.
            CancelInvoke("ActivateSwim");
            JumpSpecial(WATER_JUMP_OUT_SPEED);

            if (state.myState == PenguinState.State.WATER)
            {
                Invoke("JumpOutWater", .02f);
            }
        }

    }


    //Prevents Penguin from Swimming out of the Water
    bool CheckBelowWater()
    {
        // The penguin counts as underwater only while its top edge, the centre plus half the
        // collider height, is below the water line.
        float halfPenguinHeight = GetComponent<BoxCollider2D>().bounds.size.y * .5f;

        return (myTransform.position.y + halfPenguinHeight < waterLineY);
    }

    //Called only when Swimming State is Activated
    void ActivateSwim()
    {
        canSwim = true;
    }

    //Updates Swim Phsyics and Checks for if CanSwim is On
    void SwimPhysics()
    {
        // Does nothing during the first 0.3 s in water, while canSwim is still false.
        if (!canSwim)
        {
            return;
        }

        if (CheckBelowWater())
        {
            Swim();
        }
        else
        {
            JumpOutWater();
        }
    }


    /// <summary>
    /// Oxygen drains at 1.5 per second in water and refills at 15 per second elsewhere; from full
    /// that gives about 66 s underwater.
    /// </summary>
    void CheckOxygen()
    {
        if (state.myState == PenguinState.State.WATER && oxygenOn)
        {
            oxygen -= OXYGEN_DEC * Time.deltaTime;
        }
        else
        {
            if (oxygen < MAX_OXYGEN)
            {
                oxygen += OXYGEN_INC * Time.deltaTime;
            }
        }

        UpdateOverlayFade();

        // Kills the penguin when oxygen reaches the floor, checked before clamping, so it can keep
        // firing on later frames while oxygen stays at the floor.
        if (oxygen <= MIN_OXYGEN)
        {
            myActions.KillPenguin();
        }

        oxygen = Mathf.Clamp(oxygen, MIN_OXYGEN, MAX_OXYGEN);
    }

    //Change the Fade of the camera lens depending on the oxygen levels
    void UpdateOverlayFade()
    {
        // Below 45 oxygen the overlay grows linearly toward 0.9. Example: oxygen 22.5 gives 0.9 -
        // 0.9 * 0.5 = 0.45.
        if (oxygen < 45 && oxygen > 0)
        {
            float fade = .9f - (.9f * (oxygen / 45));
            overlayController.SetStaticFade(fade);
        }
    }
}
