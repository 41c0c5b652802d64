using UnityEngine;

/// <summary>
/// Holds the penguin's movement state. WATER and DEAD are set only by triggers or by Died; velocity
/// checks never override them.
/// </summary>
public class PenguinState : MonoBehaviour
{
    //This script keeps track of the Penguin's State and offers a State Variable and a Grounded Variable for the Physics Script
    //Also Controls Stats such as "Time Mins Swam" and "Time Spent on Land"
    public enum State { GROUND, JUMP, FALLING, WATER, DEAD, SLIDE }

    PenguinPhysics penguinPhysics;
    public State myState;
    Rigidbody2D myBody;
    /// <summary>
    /// Starts locked, so no input is read until SetLock(false) is called.
    /// </summary>
    bool penguinLocked = true;

    //Keeps track of State
    public bool grounded;
    /// <summary>
    /// Vertical speed must go beyond plus or minus 0.2 before the penguin counts as jumping or
    /// falling, so small bumps do not change state.
    /// </summary>
    const float FallJumpCheck = .2f;

    //Used for Logic of Mins on Land and Mins in Water
    int lastWaterDistance, lastLandDistance;


    void Start()
    {
        myBody = GetComponent<Rigidbody2D>();
        penguinPhysics = GetComponent<PenguinPhysics>();
    }

    void Update()
    {
        UpdateStates();
        UpdateStats();
    }


    void UpdateStates()
    {
        if (myState == State.DEAD)
        {
            return;
        }

        // WATER is left only through OnTriggerExit2D, never by velocity.
        if (myState == State.WATER)
        {
            return;
        }

        //Check logic for the penguin's state
        if (Jumping())
        {
            myState = State.JUMP;
            grounded = false;
        }
        else if (Falling() && !Sliding())
        {
            myState = State.FALLING;
            grounded = false;
        }
        else if (Sliding())
        {
            myState = State.SLIDE;
        }

    }

    //Won't Register Ground Collision if Water State or Death State
    void OnCollisionStay2D(Collision2D col)
    {
        if (myState == State.DEAD)
        {
            return;
        }

        if (myState == State.WATER)
        {
            return;
        }

        // GROUND is set only while a Floor-tagged collider stays in contact and the penguin is
        // nearly still vertically.
        if (col.gameObject.tag == "Floor")
        {
            grounded = true;
            CheckGrounded();
        }
    }

    //Water Splashing State
    //For Water REMEMBER TO TURN ON TRIGGER IN THE INSPECTOR
    void OnTriggerEnter2D(Collider2D col)
    {
        if (myState == State.DEAD)
        {
            return;
        }

        if (col.gameObject.tag == "Water")
        {
            myState = State.WATER;
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (myState == State.DEAD)
        {
            return;
        }

        if (col.gameObject.tag == "Water")
        {
            // Leaving water sets FALLING; GROUND comes back only through floor contact.
            myState = State.FALLING;
        }
    }

    public void Died(bool dead)
    {
        if (dead)
        {
            myState = State.DEAD;
        }
        else
        {
            myState = State.FALLING;
        }
    }

    //Bool Helper Functions
    //Use to Check State of Penguin
    bool Falling()
    {
        return myBody.velocity.y < -FallJumpCheck;
    }

    bool Jumping()
    {
        return myBody.velocity.y > FallJumpCheck;
    }

    public bool Sliding()
    {
        return penguinPhysics.isSliding;
    }

    public void SetLock(bool locked)
    {
        penguinLocked = locked;
    }

    public bool GetLocked()
    {
        return penguinLocked;
    }

    void CheckGrounded()
    {
        if (!Sliding() && !Falling() && !Jumping())
        {
            myState = State.GROUND;
        }
    }

    /// <summary>
    /// Counts each new whole distance value once, in the stat for land or water depending on where
    /// the penguin is at that moment.
    /// </summary>
    void UpdateStats()
    {
        if (myState == State.WATER)
        {
            lastLandDistance = LevelControl.GetDistance();

            if (lastWaterDistance < LevelControl.GetDistance())
            {
                //If Penguin Touches water and has not touched water before
                lastWaterDistance = LevelControl.GetDistance();
                StatContoller.IncreaseStats(StatContoller.STAT_LIST.SWIM_DISTANCE, 1);
            }
        }
        else
        {
            lastWaterDistance = LevelControl.GetDistance();

            if (lastLandDistance < LevelControl.GetDistance())
            {
                //If Penguin lands on ground and hasn't landed before
                lastLandDistance = LevelControl.GetDistance();
                StatContoller.IncreaseStats(StatContoller.STAT_LIST.LAND_DISTANCE, 1);
            }
        }
    }
}
