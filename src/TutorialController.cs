/*
 * Runs a three-step tutorial whose progress persists in StoredData: jump over a placed obstacle,
 * swim once the penguin first enters water, then slide over a broken block. After the game starts,
 * InitializeStates uses currentSequence each frame to set currentState, and Update runs the
 * matching sequence. Accepted closes the box, restores the saved time scale, and advances and
 * saves the step. ReactivateTutorial resets everything to step 0. When the saved step is 3 or
 * more, the component disables itself and clears the static ENABLED flag.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class TutorialController : MonoBehaviour
{

    private enum state
    {
        JUMP,
        WATER,
        BROKEN_FLOOR,
        NONE
    };

    private state currentState = state.NONE;

    private const int MAX_SEQUENCE = 3;
    public GameObject TutorialBox;
    public TextMeshProUGUI message;
    public GameObject Pointer;

    private LevelControl levelControl;
    private LevelCreator levelCreator;
    private PointerMover pointer;
    private Transform penguinTrans;
    private PenguinActions penguinActions;
    private Camera myCam;

    private int currentSequence;
    private GameObject tutorialBlock;
    public GameObject obstacle;
    private bool reachedDestination = false;
    private bool pointerMovingDown;
    private float amount;

    /// <summary>
    /// Captured just before the game is paused so Accepted can restore the previous speed.
    /// </summary>
    private float savedTimeScale = 1f;
    /// <summary>
    /// Horizontal distance from the penguin at which the jump and broken-floor prompts appear.
    /// </summary>
    private float DISTANCE_TO_OBST_JUMP = 9f;

    private GameObject brokenBlock;
    private PointerMover secondPointer;
    /// <summary>
    /// Both being zero tells WaterSequence its pointer path has not been computed yet.
    /// </summary>
    private Vector2 initialPos = Vector2.zero, finalPos = Vector2.zero;
    private bool reachedBroken = false;

    public static bool ENABLED = true;

    // Start is called before the first frame update
    void Start()
    {
        myCam = Camera.main;
        // A first run seeds step 0 so the read below has a stored value.
        if (!StoredData.GetExists(StoredData.dataTypes.TUTORIAL_SEQUENCE))
        {
            StoredData.SaveData(StoredData.dataTypes.TUTORIAL_SEQUENCE, 0);
        }
        
        currentSequence = StoredData.GetInt(StoredData.dataTypes.TUTORIAL_SEQUENCE);
        // The lookups below still run after disabling, so ReactivateTutorial finds its references
        // ready.
        if (currentSequence >= MAX_SEQUENCE)
        {
            ENABLED = false;
            enabled = false;
        }

        penguinActions = FindObjectOfType<PenguinActions>();
        penguinTrans = penguinActions.transform;
        levelControl = GetComponent<LevelControl>();
        levelCreator = FindObjectOfType<LevelCreator>();
        tutorialBlock = levelCreator.GetTutorialBlock();
    }

    void InitializeStates()
    {
        if (!penguinActions)
        {
            penguinActions = FindObjectOfType<PenguinActions>();
        }

        // No step starts while the penguin is dead.
        if (penguinActions.GetState() != PenguinState.State.DEAD)
        {
            if (currentSequence == 0)
            {
                // The state check keeps the obstacle from being spawned again on later frames.
                if (currentState != state.JUMP)
                {
                    Sprite currentSprite = tutorialBlock.GetComponent<FloorSettings>().GetActiveSprite();
                    // The block's vertical size sets how high the obstacle sits (one third of it).
                    float blockHeight = currentSprite.bounds.size.y;
                    // The bounds center is local to the sprite, so adding the block's x centres
                    // the obstacle on the block.
                    float obstacleX = tutorialBlock.transform.position.x + currentSprite.bounds.center.x;
                    Vector3 obstaclePos = new Vector3(obstacleX, tutorialBlock.transform.position.y + (blockHeight / 3f));
                    // The spawned copy replaces the prefab reference, so JumpSequence measures
                    // distance to the copy in the scene.
                    obstacle = Instantiate(obstacle, obstaclePos, Quaternion.identity, tutorialBlock.transform);
                    currentState = state.JUMP;
                }
            }
            else if (currentSequence == 1)
            {
                if (currentState != state.WATER)
                {
                    if (penguinActions.GetState() == PenguinState.State.WATER)
                    {
                        currentState = state.WATER;
                        // The delayed call shows the box and creates the pointer. Update only
                        // animates the pointer once it exists.
                        Invoke("WaterSequence", 0.6f);
                    }
                }
            }
            else if (currentSequence == 2)
            {
                if(currentState != state.BROKEN_FLOOR)
                {
                    brokenBlock = levelCreator.GetTutorialBroken();
                    // The step waits until the level creator has a broken block and the penguin is
                    // out of the water.
                    if (brokenBlock && penguinActions.GetState() != PenguinState.State.WATER)
                    {
                        currentState = state.BROKEN_FLOOR;
                    }
                }
            }
        }
    }

    void Update()
    {
        if (LevelControl.GameStarted)
            InitializeStates();

        if (currentState == state.JUMP)
        {
            JumpSequence();
        }

        if(currentState == state.WATER && pointer)
        {
            WaterSequence();
        }

        if(currentState == state.BROKEN_FLOOR)
        {
            // Entering water during this step resets the state, so InitializeStates re-arms it on
            // a later frame.
            if(penguinActions.GetState() != PenguinState.State.WATER)
                BrokenFloorSequence();
            else
                currentState = state.NONE;
        }
    }

    void BrokenFloorSequence()
    {
        if (Mathf.Abs(penguinTrans.position.x - brokenBlock.transform.position.x) <= DISTANCE_TO_OBST_JUMP)
        {
            if (reachedBroken == false)
            {
                ActivateTextBox("Use two fingers to slide on the broken ice.\n Be careful, it can break!");
                // A second, mirrored pointer sits at 25% of the width and 25% of the height. The
                // first pointer from ActivateTextBox stays at 75% of the width, making the
                // two-finger hint.
                Vector2 pointerPos = new Vector2(myCam.ViewportToWorldPoint(new Vector3(0.25f, 1f)).x, myCam.ViewportToWorldPoint(new Vector3(0f, 0.25f)).y);
                secondPointer = Instantiate(Pointer, pointerPos, Quaternion.identity).GetComponent<PointerMover>();
                secondPointer.transform.localScale = new Vector3(-1f, 1f, 1f);
                reachedBroken = true;
            }
        }
    }

    void WaterSequence()
    {
        if (initialPos == Vector2.zero && finalPos == Vector2.zero)
        {
            ActivateTextBox("Drag your finger to swim up and down.\nJump back on the ice to get oxygen!");
            initialPos = new Vector2(myCam.ViewportToWorldPoint(new Vector3(0.75f, 1f)).x, myCam.ViewportToWorldPoint(new Vector3(0f, 0.25f)).y);
            finalPos = new Vector2(myCam.ViewportToWorldPoint(new Vector3(0.75f, 1f)).x, myCam.ViewportToWorldPoint(new Vector3(0f, 0.75f)).y);
        }

        // The amount runs from 0 to 1, sweeping the pointer between 25% and 75% of screen height.
        pointer.transform.position = Vector2.Lerp(initialPos, finalPos, amount);

        if(!pointerMovingDown && amount < 1f)
        {
            // Unscaled time is used because the game is paused while the box shows. Halving it
            // makes each sweep take about two seconds.
            amount += GameController.SmoothUnscaledDeltaTime() / 2f;
        }
        else
        {
            // Reaching 1 flips the direction, and the decrease below starts on the same frame.
            pointerMovingDown = true;
        }

        if(pointerMovingDown && amount > 0f)
        {
            amount -= GameController.SmoothUnscaledDeltaTime() / 2f;
        }
        else
        {
            // At 0 the direction flips back to rising, so the pointer loops until the box is
            // accepted.
            pointerMovingDown = false;
        }
    }

    void JumpSequence()
    {
        if (Mathf.Abs(penguinTrans.position.x - obstacle.transform.position.x) <= DISTANCE_TO_OBST_JUMP)
        {
            if (reachedDestination == false)
            {
                ActivateTextBox("Tap to jump over the obstacle!");
                reachedDestination = true;
            }
        }
    }

    void ActivateTextBox(string m)
    {
        savedTimeScale = Time.timeScale;
        levelControl.ChangeGameTime(0f);
        // Every prompt creates a pointer at 75% of the width and 25% of the height, and Accepted
        // later destroys it.
        Vector2 pointerPos = new Vector2(myCam.ViewportToWorldPoint(new Vector3(0.75f, 1f)).x, myCam.ViewportToWorldPoint(new Vector3(0f, 0.25f)).y);
        pointer = Instantiate(Pointer, pointerPos, Quaternion.identity).GetComponent<PointerMover>();
        TutorialBox.SetActive(true);
        message.text = m;
    }

    public void Accepted()
    {
        TutorialBox.SetActive(false);
        currentState = state.NONE;
        levelControl.ChangeGameTime(savedTimeScale);
        // The pointer here always comes from ActivateTextBox for the current prompt.
        Destroy(pointer.gameObject);
        if (secondPointer)
        {
            Destroy(secondPointer.gameObject);
        }
        
        currentSequence++;
        StoredData.SaveData(StoredData.dataTypes.TUTORIAL_SEQUENCE, currentSequence);
    }

    public void ReactivateTutorial()
    {
        // Clearing the reached flags and the water path lets each prompt fire again from step 0.
        enabled = true;
        ENABLED = true;
        currentSequence = 0;
        StoredData.SaveData(StoredData.dataTypes.TUTORIAL_SEQUENCE, 0);
        reachedDestination = false;
        pointerMovingDown = false;
        amount = 0f;
        initialPos = Vector2.zero;
        finalPos = Vector2.zero;
        reachedBroken = false;
        FindObjectOfType<UIController>().StartGameSequence();
    }
}
