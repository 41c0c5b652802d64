/*
 * Holds per-type spawn data for water obstacles, built at Start from each prefab's WaterObstacle
 * component and updated while the game moves. Types unlock by distance and ramp their probability
 * up to a cap. Each type also has a cooldown distance, set when it is taken and counted down as
 * the level moves. Types flagged ONE_ALIVE may spawn only when their last recorded instance is
 * gone. WaterObstacleSpawner weights choices through GetSpawn and GetProbability, then takes one
 * with GetObstacle and records it with SetSpawnedObject.
 */
using UnityEngine;

public class WaterObstacleInformation : MonoBehaviour {

    // Types
    public enum OConstants { FALSE, TRUE };
    public enum OType { PURPLE_JELLYFISH, PINK_JELLYFISH, GREEN_JELLYFISH, BLUE_JELLYFISH, RAINBOW_JELLYFISH, SEAL, ORCA, EEL, SIZE };
    /// <summary>
    /// CURRENT_DISTANCE is not filled at Start, so it begins at 0 and no type starts on cooldown.
    /// </summary>
    public enum OInfo : int { POSITION, CAN_SPAWN, CURRENT_PROBABILITY, PROBABILITY_INCREASE, CAN_SPAWN_DISTANCE, MAX_PROBABILITY, ONE_ALIVE, DISTANCE_TILL_NEW, CURRENT_DISTANCE, SAND, SIZE};

    public GameObject[] Obstacles = new GameObject[(int)OType.SIZE];
    public float[,] ObstacleInfo = new float[(int)OType.SIZE, (int)OInfo.SIZE];
    /// <summary>
    /// Last recorded instance per type; a destroyed Unity object compares equal to null, which
    /// frees the type again.
    /// </summary>
    public GameObject[] alive = new GameObject[(int)OType.SIZE];

    // Use this for initialization
    void Start () {
        SetInitialValues();	
	}
	
    void SetInitialValues()
    {
        for(int i = 0; i < Obstacles.Length; i++)
        {
            WaterObstacle wo = Obstacles[i].GetComponent<WaterObstacle>();
            int type = (int)wo.type;
            ObstacleInfo[type,(int)OInfo.POSITION] = i;
            ObstacleInfo[type, (int)OInfo.CAN_SPAWN] = (int)wo.canSpawn;
            ObstacleInfo[type, (int)OInfo.CURRENT_PROBABILITY] = wo.probability;
            ObstacleInfo[type, (int)OInfo.PROBABILITY_INCREASE] = (wo.probabilityIncrease / wo.probabilityIncreaseBlocks);
            ObstacleInfo[type, (int)OInfo.CAN_SPAWN_DISTANCE] = wo.canSpawnDistance;
            ObstacleInfo[type, (int)OInfo.MAX_PROBABILITY] = wo.maxProbability;
            // Booleans are stored as 1 or 0 to match OConstants.
            ObstacleInfo[type, (int)OInfo.ONE_ALIVE] = (wo.oneAlive) ? 1 : 0;
            ObstacleInfo[type, (int)OInfo.DISTANCE_TILL_NEW] = wo.distanceForNewSpawn;
            ObstacleInfo[type, (int)OInfo.SAND] = (wo.sand) ? 1f : 0f;
        }
    }

    // Update is called once per frame
    void Update () {
        if (LevelControl.gameSpeed > 0)
            UpdateObstacle();
    }

    void UpdateObstacle()
    {
        for(int i = 0; i < (int)OType.SIZE; i++)
        {
            if (Mathf.Approximately(ObstacleInfo[i, (int)OInfo.CAN_SPAWN], (int)OConstants.FALSE))
            {
                if (LevelControl.GetDistance() > ObstacleInfo[i, (int)OInfo.CAN_SPAWN_DISTANCE])
                {
                    ObstacleInfo[i, (int)OInfo.CAN_SPAWN] = (int)OConstants.TRUE;
                }
            }
            else
            {
                    // See if have achieved max
                    if (ObstacleInfo[i, (int)OInfo.CURRENT_PROBABILITY] < ObstacleInfo[i, (int)OInfo.MAX_PROBABILITY])
                    {
                        ObstacleInfo[i, (int)OInfo.CURRENT_PROBABILITY] += ObstacleInfo[i, (int)OInfo.PROBABILITY_INCREASE];
                    }
                    else
                    {
                        ObstacleInfo[i, (int)OInfo.CURRENT_PROBABILITY] = ObstacleInfo[i, (int)OInfo.MAX_PROBABILITY];
                    }

                    // See time till distance is available
                    if (ObstacleInfo[i, (int)OInfo.CURRENT_DISTANCE] > 0)
                    {
                        // The cooldown shrinks by distance moved; speed 8 over 0.5 seconds removes
                        // 4, and any overshoot below zero is clamped to 0.
                        ObstacleInfo[i, (int)OInfo.CURRENT_DISTANCE] -= LevelControl.gameSpeed * Time.deltaTime;
                        if (ObstacleInfo[i, (int)OInfo.CURRENT_DISTANCE] < 0)
                            ObstacleInfo[i, (int)OInfo.CURRENT_DISTANCE] = 0;
                    }
            }
        }
    }

    public bool GetSpawn(int obst)
    {
        // A type counts as cooled down once its remaining distance is 0 or less.
        bool cooldownOver = (ObstacleInfo[obst, (int)OInfo.CURRENT_DISTANCE] <= 0);
        bool aliveSpawn = Mathf.Approximately(ObstacleInfo[obst, (int)OInfo.ONE_ALIVE], (int)OConstants.TRUE);
        if (!aliveSpawn)
            return ((int)ObstacleInfo[obst, (int)OInfo.CAN_SPAWN] == (int)OConstants.TRUE) && cooldownOver;
        else
        {
            // A ONE_ALIVE type is blocked while its recorded instance still exists.
            aliveSpawn = aliveSpawn && alive[obst] == null;
            return ((int)ObstacleInfo[obst, (int)OInfo.CAN_SPAWN] == (int)OConstants.TRUE) && aliveSpawn && cooldownOver;
        }
    }

    public float GetProbability(int obst)
    {
        return ObstacleInfo[obst, (int)OInfo.CURRENT_PROBABILITY];
    }

    public GameObject GetObstacle(int obst)
    {
        // Taking an obstacle starts its cooldown, so this should be called only for the type
        // actually being spawned.
        ObstacleInfo[obst, (int)OInfo.CURRENT_DISTANCE] = ObstacleInfo[obst, (int)OInfo.DISTANCE_TILL_NEW];
        return Obstacles[(int)ObstacleInfo[obst, (int)OInfo.POSITION]];
    }

    public void SetSpawnedObject(int obst, GameObject obstacle)
    {
        alive[obst] = obstacle;
    }

    public bool GetSandObj(int obst)
    {
        return (int)ObstacleInfo[obst, (int)OInfo.SAND] == (int)OConstants.TRUE;
    }
}
