/*
 * Keeps one row of spawn settings per obstacle type, filled from each prefab's Obstacle component,
 * and changes those settings as the run goes on. Start builds the table and stores each prefab's
 * array index under POSITION, so lookups by type find the right prefab. While the game is moving,
 * each Update unlocks types whose distance threshold is passed and raises unlocked types'
 * probabilities toward their caps. A repeating timer adds one wait block to every type at each
 * speed step, and the getters hand these values to the spawner, with cave-only types also gated on
 * LevelCreator.canSpawnCaveObstacle.
 */
using UnityEngine;

public class ObstacleInformation : MonoBehaviour {

    public enum OInfo
    {
        POSITION,
        CAN_SPAWN,
        CURRENT_PROBABILITY,
        BLOCKS_TO_WAIT,
        PROBABILITY_INCREASE,
        CAN_SPAWN_DISTANCE,
        MAX_PROBABILITY,
        BLOCKS_TO_WAIT_AFTER,
        ONLY_CAVE,
        SIZE
    }

    public enum OType
    {
        BIG_ROCK,
        BIG_ROCK2,
        SMALL_ROCK,
        SMALL_ROCK2,
        SNOW_MAN,
        CRATE,
        WATER_PUDDLE,
        WOODEN_LOG,
        EGG_NEST,
        SNOW_MOBILE,
        BROKEN_IGLOO,
        CRATE2,
        SNAKE,
        ESKIMO,
        SKUA,
        SNOW_BALL,
        BEAR_TRAP,
        SPIDER_BLUE,
        SPIDER_GREEN,
        SPIDER_PINK,
        SIZE
    }

    public enum OConstants
    {
        FALSE,
        TRUE
    }

    private LevelControl myLevel;
    private LevelCreator levelCreator;

    public GameObject[] Obstacles = new GameObject[(int)OType.SIZE]; //Put all obstacles prefabs here!!
    /// <summary>
    /// Rows are indexed by OType and columns by OInfo; because the table is float, flags are stored
    /// as the integer values of OConstants and compared after casting back to int.
    /// </summary>
    public float[,] ObstacleInfo = new float[(int)OType.SIZE, (int)OInfo.SIZE];
    private float BLOCKS_TO_WAIT_ADD_SPD;
    private float BLOCKS_TO_WAIT_ADD_MAX = 2f;
    private float speedToWait;
	// Use this for initialization
	void Start () {
        myLevel = FindObjectOfType<LevelControl>();
        levelCreator = GetComponent<LevelCreator>();
        float diff = myLevel.MaxGameSpeed - myLevel.InitialGameSpeed;
        // Splits the speed range into BLOCKS_TO_WAIT_ADD_MAX steps; with initial speed 10 and max
        // 20 the step is 5, so wait blocks grow at speed 15 and again at 20, and never more than
        // twice within that range.
        BLOCKS_TO_WAIT_ADD_SPD = diff / BLOCKS_TO_WAIT_ADD_MAX;
        speedToWait = BLOCKS_TO_WAIT_ADD_SPD;
        SetInitialValues();
    }

    private void SetInitialValues()
    {
        for (int i = 0; i < Obstacles.Length; i++)
        {
            // Every prefab needs an Obstacle component; if two prefabs share a type, the later one
            // overwrites that row.
            Obstacle obstacle = Obstacles[i].GetComponent<Obstacle>();
            int type = (int)obstacle.type;
            ObstacleInfo[type, (int)OInfo.POSITION] = i;
            ObstacleInfo[type, (int)OInfo.CAN_SPAWN] = (int)obstacle.canSpawn;
            ObstacleInfo[type, (int)OInfo.CURRENT_PROBABILITY] = obstacle.probability;
            ObstacleInfo[type, (int)OInfo.BLOCKS_TO_WAIT] = obstacle.SpaceBetweenObstacles;
            // Precomputed per-call increment applied in UpdateObstacle each frame, e.g. an
            // increase of 0.1 spread over 20 gives 0.005.
            ObstacleInfo[type, (int)OInfo.PROBABILITY_INCREASE] = obstacle.probabilityIncrease / obstacle.probabilityIncreaseBlocks;
            ObstacleInfo[type, (int)OInfo.CAN_SPAWN_DISTANCE] = obstacle.canSpawnDistance;
            ObstacleInfo[type, (int)OInfo.MAX_PROBABILITY] = obstacle.maxProbability;
            ObstacleInfo[type, (int)OInfo.BLOCKS_TO_WAIT_AFTER] = obstacle.SpaceAfterObstacles;
            ObstacleInfo[type, (int)OInfo.ONLY_CAVE] = (int)obstacle.OnlyCave;
        }
    }
	// Update is called once per frame
	void Update () {
        if(LevelControl.gameSpeed > 0f)
        {
            UpdateObstacle();
        }
        if (!IsInvoking("UpdateBlocksToWait"))
        {
            InvokeRepeating("UpdateBlocksToWait", ProgressionControl.UpdateTimes, ProgressionControl.UpdateTimes);
        }
    }

    private void UpdateBlocksToWait()
    {
        // speedToWait advances by one step after each match, so each threshold adds a single wait
        // block only once.
        if(myLevel.GetCurrentSpeed() >= (myLevel.InitialGameSpeed + speedToWait))
        {
            speedToWait += BLOCKS_TO_WAIT_ADD_SPD;
            for(int i = 0; i < (int)OType.SIZE; i++)
            {
                ObstacleInfo[i, (int)OInfo.BLOCKS_TO_WAIT]++;
            }
        }
    }

    private void UpdateObstacle()
    {
        for(int i = 0; i < (int)OType.SIZE; i++)
        {
            // Approximately is used because the flag lives in a float cell.
            if (Mathf.Approximately(ObstacleInfo[i, (int)OInfo.CAN_SPAWN], (float)OConstants.FALSE))
            {
                // Locked types only unlock here and gain no probability in the same frame.
                if(LevelControl.GetDistance() > ObstacleInfo[i, (int)OInfo.CAN_SPAWN_DISTANCE])
                {
                    ObstacleInfo[i, (int)OInfo.CAN_SPAWN] = (int)OConstants.TRUE;
                }
            }
            else if (ObstacleInfo[i, (int)OInfo.CURRENT_PROBABILITY] < ObstacleInfo[i, (int)OInfo.MAX_PROBABILITY])
            {
                // The sum may pass the cap by up to one increment; the next call then sets it to
                // the cap, e.g. 0.48 plus 0.05 gives 0.53, then 0.5.
                ObstacleInfo[i, (int)OInfo.CURRENT_PROBABILITY] += ObstacleInfo[i, (int)OInfo.PROBABILITY_INCREASE];
            }
            else
            {
                ObstacleInfo[i, (int)OInfo.CURRENT_PROBABILITY] = ObstacleInfo[i, (int)OInfo.MAX_PROBABILITY];
            }
        }
    }

    public bool GetSpawn(int obst)
    {
        // Cave-only types count as spawnable only while a cave is active and the type itself is
        // unlocked.
        if((int)ObstacleInfo[obst, (int)OInfo.ONLY_CAVE] == (int)OConstants.TRUE)
        {
            return levelCreator.canSpawnCaveObstacle && (int)ObstacleInfo[obst, (int)OInfo.CAN_SPAWN] == (int)OConstants.TRUE;
        }
        else
        {
            return (int)ObstacleInfo[obst, (int)OInfo.CAN_SPAWN] == (int)OConstants.TRUE;
        }
    }

    public float GetProbability(int obst)
    {
        return ObstacleInfo[obst, (int)OInfo.CURRENT_PROBABILITY];
    }

    public GameObject GetObstacle(int obst)
    {
        // POSITION translates the type index into the slot its prefab occupies in Obstacles.
        return Obstacles[(int)ObstacleInfo[obst, (int)OInfo.POSITION]];
    }

    public int GetWaitBlocks(int obst)
    {
        return (int)ObstacleInfo[obst, (int)OInfo.BLOCKS_TO_WAIT];
    }

    public int GetWaitBlocksAfter(int obst)
    {
        return (int)ObstacleInfo[obst, (int)OInfo.BLOCKS_TO_WAIT_AFTER];
    }

    public bool GetCaveOnly(int obst)
    {
        return (int)ObstacleInfo[obst, (int)OInfo.ONLY_CAVE] == (int)OConstants.TRUE;
    }
}
