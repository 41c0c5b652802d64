using UnityEngine;


//This object handles so many things
//First it controls the time scale of the game
//Used for animations and physics
public class LevelControl : MonoBehaviour {
    //Values which adjust the progression of speed
    [Header("Game Speed Progression")]
    public float InitialGameSpeed;
    public float GameSpeedAdd;
    public float GameSpeedAddInDistance;
    public float MaxGameSpeed;
    private float gameSpeedToAdd;

    private static float distance;
    private static int coins;
    public static float gameSpeed;

    public static bool GameStopped;

    public static bool GameStarted;

    public static float DISTANCE_RATIO = .75f;

    public float regularSpeed = 1f;

    private float lerpProgress;
    private float desiredSpeed;
    private float startSpeed;
    private bool SpecialSpeed;

    private float speedChangeRate = 1f;

    void Awake()
    {
        //Turn on base speed
        regularSpeed = InitialGameSpeed;
        // Speed gained per unit of distance, e.g. adding 1 every 100 units gives 0.01.
        gameSpeedToAdd = (GameSpeedAdd / GameSpeedAddInDistance);
        gameSpeed = 0;
        GameStopped = false;
        distance = 0;
        coins = 0;
        Time.timeScale = 1;
        ChangeSpeed(0f, 0f);
    }

    //Incriment Game Speed
    void Update()
    {
        if(GameStarted)
        {
            // Distance grows at 0.75 of the speed, e.g. speed 8 for one second adds 6.
            distance += gameSpeed * Time.deltaTime * DISTANCE_RATIO;
        }
        
        UpdateSpeed();
    }

    public static int GetDistance()
    {
        // Truncates, so 12.9 reports 12.
        return (int)distance;
    }

    public static int GetCoins()
    {
        return coins;
    }

    public float GetCurrentSpeed()
    {
        return regularSpeed;
    }

    public static void AddCoins(int c)
    {
        coins += c;
    }

    //Change gamespeed functions
    public void ChangeGameTime(float timeScale)
    {
        Time.timeScale = timeScale;
    }

    public void ChangeGameTime(float timeScale,  float physics)
    {
        Time.timeScale = timeScale;
        // 0.02 is Unity's default fixed step, e.g. physics 0.5 gives a 0.01 step.
        Time.fixedDeltaTime = 0.02f * physics;
    }

    public float GetLevelSpeedRatio()
    {
        return regularSpeed / InitialGameSpeed;
    }


    //static function to pause the game
    public static void PauseGame(bool pause)
    {
        GameStopped = pause;
    }

    private void UpdateSpeed()
    {
        //If the special speed function is not in use
        //Else work with the speed function to change the current velocity
        if(!SpecialSpeed)
        {
            // Growth stops once the check fails, so the speed can pass MaxGameSpeed by one frame's
            // increase. While a special speed change runs, regularSpeed is not updated at all.
            if(regularSpeed < MaxGameSpeed)
            {
                // Example: initial 5, 0.01 per unit and distance 250 give 7.5.
                regularSpeed = InitialGameSpeed + (distance * gameSpeedToAdd); 
            }
            gameSpeed = regularSpeed;
        }
        else
        {
            SpecialSpeedFunc();
        }
    }

    //Change speed call
    public void ChangeSpeed(float speedRatio, float time)
    {
        if(GameStopped)
        {
            return;
        }

        // A zero time applies the new speed at once and keeps the previous change rate.
        if(Mathf.Approximately(time,0))
        {
            gameSpeed = regularSpeed * speedRatio;
        }
        else
        {
            // Lerp progress per second, e.g. 0.5 seconds gives a rate of 2.
            speedChangeRate = 1 / time;
        }

        SpecialSpeed = true;
        lerpProgress = 0;
        startSpeed = gameSpeed;
        desiredSpeed = regularSpeed * speedRatio;
    }

    //Lerp function to make the speed change over a percentage of a second
    private void SpecialSpeedFunc()
    {
        if(!Mathf.Approximately(gameSpeed, desiredSpeed))
        {
            lerpProgress += Time.deltaTime * speedChangeRate;
            gameSpeed = Mathf.Lerp(startSpeed, desiredSpeed, lerpProgress);
        }
        else if(Mathf.Approximately(gameSpeed, regularSpeed))
        {
            SpecialSpeed = false;
        }
    }
}
