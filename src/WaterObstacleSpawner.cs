/*
 * Spawns water obstacles at distance intervals. Each frame it lowers distanceToWait by the
 * distance the level moved. When that runs out, it draws a new wait between MIN_DISTANCE and
 * MAX_DISTANCE and picks a type weighted by WaterObstacleInformation. Sand obstacles go to the
 * SandSpawner with SAND_OFFSET; others are placed at a random spawner and recorded. If nothing can
 * spawn, the next try comes after MIN_DISTANCE.
 */
using UnityEngine;

public class WaterObstacleSpawner : MonoBehaviour {

    public Transform[] spawners;

    private WaterObstacleInformation ObstacleInfo;           // Holds all info, can be attached to here
    public float MAX_DISTANCE = 30;
    public float MIN_DISTANCE = 15;

    public float distanceToWait = 15;
    private int chosenType = 0;

    private SandSpawner mySandSpawner;
    private Vector3 SAND_OFFSET = new Vector3(0, 1.5f, 0);

    // Use this for initialization
    void Awake () {
        // Fetched in Awake from the same object that holds the obstacle data.
        ObstacleInfo = GetComponent<WaterObstacleInformation>();
    }

    private void Start()
    {
        mySandSpawner = FindObjectOfType<SandSpawner>();
    }

    // Update is called once per frame
    void Update () {
        SpawnObstacle();
    }

    private void SpawnObstacle()
    {
        // Wait a certain amount of distance
        if(distanceToWait > 0)
        {
            distanceToWait -= LevelControl.gameSpeed * Time.deltaTime;
            return;
        }

        // The next wait is drawn before choosing, so it applies whether or not this attempt spawns
        // anything.
        distanceToWait = Random.Range(MIN_DISTANCE, MAX_DISTANCE);

        GameObject obstacle = ChooseObstacle();
        if (obstacle != null)
        {
            //obstacle can spawn on top of the sand
            if (ObstacleInfo.GetSandObj(chosenType))
            {
                mySandSpawner.SpawnSandOsbtacle(obstacle, SAND_OFFSET);
            }
            //not a sand obstacle
            else
            {
                CreateObstacle(obstacle);
            }
        }
        //cant spawn any obstacle
        else
        {
            distanceToWait = MIN_DISTANCE;
        }
    }

    private void CreateObstacle(GameObject obstacle)
    {
        Vector3 randSpawn = spawners[Random.Range(0, spawners.Length)].position;
        // Records the new instance so ONE_ALIVE types stay blocked until it is destroyed.
        ObstacleInfo.SetSpawnedObject(chosenType, Instantiate(obstacle, randSpawn, obstacle.transform.rotation));
    }

    private GameObject ChooseObstacle()
    {
        // The same normalised weighted pick as for power-ups; chosenType keeps the winning row for
        // SpawnObstacle and CreateObstacle.
        float sum = 0, randNum = Random.Range(0f, 1f);
        for (int i = 0; i < (int)WaterObstacleInformation.OType.SIZE; i++)
        {
            if (ObstacleInfo.GetSpawn(i))
                sum += ObstacleInfo.GetProbability(i);
        }

        if (Mathf.Approximately(sum, 0))
            return null;

        sum = 1f / sum;

        float range = 0;
        for (int i = 0; i < (int)WaterObstacleInformation.OType.SIZE; i++)
        {
            if (ObstacleInfo.GetSpawn(i))
                range += ObstacleInfo.GetProbability(i) * sum;
            if (randNum < range)
            {
                chosenType = i;
                // GetObstacle also starts this type's cooldown.
                return ObstacleInfo.GetObstacle(i);
            }
        }

        // Reached only if float rounding leaves the final range just short of randNum.
        return null;
    }


}
