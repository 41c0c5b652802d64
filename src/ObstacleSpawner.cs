/*
 * Decides, block by block, whether to place an obstacle and which one. LevelCreator calls
 * SpawnObstacle for each new floor block. A stored roll, chance, is compared against
 * ProbabilityToSpawnObstacle scaled by probMultiplier, and the multiplier grows after each failed
 * check. When the roll succeeds, SetObstacle makes a weighted pick; then the spawner counts down
 * wait blocks and places the prefab on a block before rolling again. Each frame the base
 * probability may also rise with distance, up to its maximum.
 */
using UnityEngine;

public class ObstacleSpawner : MonoBehaviour {

    private ObstacleInformation ObstacleInfo;
    private GameObject ReadyToSpawn;
    private int BlocksLeftToWait;
    public float ProbabilityToSpawnObstacle; //probability to Spawn Obstacle
    private const int INITIAL_TERRAIN_BOUNDARY = 1; //Initial block spawned = Last block of last terrain; Cannot Spawn 1st block
    private const int END_TERRAIN_BOUNDARY = 1; //Can Spawn Last Block
    private const int CAN_SPAWN = 0; //CAN_SPAWN

    public float InitialProbabilityToSpawnObstacle = 0.4f;
    public float MaxProbabilityToSpawnObstacle = 0.7f;

    public float AddToProbabilityAmount = 0.05f;
    public float AddToProbabilityDistance = 700f;

    public float ProbabilityMultiplierAdd = 0.05f;

    private int currentDistanceMultiplier = 1;
    private float InitialProbabilityMultiplier = 1.0f;
    public float probMultiplier = 1.0f;
    private float chance = 1f;
    private LevelCreator levelCreator;
    private int lastSpawnedObstacle = -1;

    void Awake()
    {
        ObstacleInfo = GetComponent<ObstacleInformation>();
        probMultiplier = InitialProbabilityMultiplier;
        ProbabilityToSpawnObstacle = InitialProbabilityToSpawnObstacle;
        levelCreator = GetComponent<LevelCreator>();
    }

    private void Update()
    {
        UpdateProbability();
    }

    private void UpdateProbability()
    {
        if (!ProgressionControl.CanProgressWithMax(AddToProbabilityDistance, currentDistanceMultiplier, ProbabilityToSpawnObstacle,
            MaxProbabilityToSpawnObstacle))
        {
            return;
        }

        ProbabilityToSpawnObstacle += AddToProbabilityAmount;
        currentDistanceMultiplier++;
    }

    //Invoked from levelCreator, Keeps track of blocks spawned and selects an obstacle based on probability.
    public void SpawnObstacle(int BlocksToSpawn, int BlocksSpawned, GameObject CurrentFloorBlock, float BlockHeight)
    {
        // The first two blocks of each terrain clear any pending pick and draw a new roll, so a
        // selection never carries across terrains.
        if(BlocksSpawned <= INITIAL_TERRAIN_BOUNDARY) //last block -> last block of last terrain so skip
        {
            ResetVariables();
        }

        if(ReadyToSpawn == null)
        {
            // chance stays fixed until the next reset, so repeated failures succeed only as the
            // multiplier grows: with chance 0.6 and probability 0.4, success comes near multiplier
            // 1.5, after about ten failures.
            if(chance <= ProbabilityToSpawnObstacle * probMultiplier)
            {
                SetObstacle(); //see which obstacle to spawn
                probMultiplier = InitialProbabilityMultiplier;
            }
            else
            {
                probMultiplier += ProbabilityMultiplierAdd;
            }
        }

        //Obstacle is selected, so wait the blocks set and then create obstacle
        if (ReadyToSpawn != null && BlocksSpawned > INITIAL_TERRAIN_BOUNDARY && BlocksSpawned < BlocksToSpawn - END_TERRAIN_BOUNDARY)
        {
            if (ObstacleInfo.GetCaveOnly(lastSpawnedObstacle))
            {
                // A pending cave-only pick is dropped once the cave has ended, and a new type is
                // chosen on a later block.
                if (!levelCreator.canSpawnCaveObstacle)
                {
                    ReadyToSpawn = null;
                    BlocksLeftToWait--;
                    return;
                }
            }
            if (BlocksLeftToWait <= 0)
            {
                CreateObstacle(CurrentFloorBlock, BlockHeight);
            }
            else
            {
                BlocksLeftToWait--;
            }
        }
    }

    //Creates obstacle at center of floor
    private void CreateObstacle(GameObject floor, float BlockHeight)
    {
        // Centres the obstacle horizontally on the floor's active sprite and raises it by a third
        // of the block height.
        float posX = floor.transform.position.x + floor.GetComponent<FloorSettings>().GetActiveSprite().bounds.center.x;
        Vector3 spawnPosition = new Vector3(posX , floor.transform.position.y + (BlockHeight * 1/3), floor.transform.position.z);
        Instantiate(ReadyToSpawn, spawnPosition, Quaternion.identity, floor.GetComponent<Transform>());
        ResetVariables();
    } 

    private void ResetVariables()
    {
        probMultiplier = InitialProbabilityMultiplier;
        ReadyToSpawn = null;
        BlocksLeftToWait = 0;
        // Draws the roll used for the next checks in SpawnObstacle.
        chance = Random.Range(0f, 1f);
    }

    //Rolls a dice to see which obstacle will Spawn
    private void SetObstacle()
    {
        float max = 0f;
        float chosenP = Random.Range(0f, 1f);

        for (int i = 0; i < (int)ObstacleInformation.OType.SIZE; i++)
        {
            //Object can spawn
            if (ObstacleInfo.GetSpawn(i))
            {
                max += ObstacleInfo.GetProbability(i);
            }
        }

        if (Mathf.Approximately(max, 0f))
            return;

        // Normalises the weights of spawnable types so the cumulative sum reaches 1; if chosenP is
        // not below the final sum, nothing is picked and a later block tries again.
        max = 1 / max;

        float current = 0f;
        for (int i = 0; i < (int)ObstacleInformation.OType.SIZE; i++)
        {
            if (ObstacleInfo.GetSpawn(i))
            {
                current += ObstacleInfo.GetProbability(i) * max;
            }

            if (chosenP < current)
            {
                ReadyToSpawn = ObstacleInfo.GetObstacle(i);
                BlocksLeftToWait = ObstacleInfo.GetWaitBlocks(i);
                if(lastSpawnedObstacle != -1)
                {
                    // Adds the trailing spacing asked for by the previously chosen type, on top of
                    // the new type's own wait.
                    BlocksLeftToWait += ObstacleInfo.GetWaitBlocksAfter(lastSpawnedObstacle);
                }
                lastSpawnedObstacle = i;
                break;
            }
        }
    }
}
