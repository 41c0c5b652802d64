/*
 * Builds the sand floor as a chain of tiles and decorates each new tile. Start lays 10 tiles
 * ending two widths past the camera's right edge. Update adds a tile whenever the newest one moves
 * left of that x. Each new tile gets either an obstacle queued through SpawnSandOsbtacle or a
 * decoration from ArtifactCalculator. Countdown fields there keep runs of one seaweed, place rocks
 * at run edges and at random, insert empty stretches, and add a special every 10 to 15 tiles.
 */
using UnityEngine;

public class SandSpawner : MonoBehaviour
{

    private Transform myTransform;

    private const int MAX_CONCURRENT = 15;
    private const int MIN_CONCURRENT = 10;
    private const float CHANCE_RANDOM = 0.05f;
    private const float NOISE_ROCK = 0.1f;

    private const int ITERATE_SPEC_MAX = 16;
    private const int ITERATE_SPEC_MIN = 10;
    private const float MONEY_CHEST_CHANCE = 0.05f;
    private const float NOISE_NONE = 0.1f;

    //hard coded the amount of sprites we can have
    private const int TOTAL_SEAWEEDS = 8;
    private const int TOTAL_ROCKS = 5;
    private const int TOTAL_SPECIALS = 4;

    private const int WAIT_FOR_OBSTACLE = 2;

    /// <summary>
    /// Counts down new tiles during which no decoration is placed, both before and after a queued
    /// obstacle.
    /// </summary>
    private int stopArtifactCounter;

    private bool emptySpace;

    private int currentSeaweedBlock;
    private int currentSpecialBlock;
    private int chosenSeaweed;

    public GameObject BottomOfWorld;
    public GameObject SandFloor;
    public GameObject MoneyChest;

    public GameObject Artifact;

    private float SandFloorWidth;
    private float ySpawn;

    private float xSpawn;

    private Transform PreviousSpawnedObject;

    private Vector3 obstacleOffset;
    private bool spawnNewObstacle;

    private GameObject obstacleToSpawn;

    // Use this for initialization
    void Start()
    {
        int initialToSpawn = 10;
        SandFloorWidth = EnvironmentSpawner.GetWidth(SandFloor.GetComponent<SpriteRenderer>().sprite);
        ySpawn = BottomOfWorld.transform.position.y;

        // Viewport x 1 is the camera's right edge; two extra widths keep new tiles out of view
        // when they appear.
        xSpawn = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, 0)).x + (SandFloorWidth * 2);
        myTransform = GetComponent<Transform>();
        // With width w, the tiles sit from xSpawn - 9w up to xSpawn.
        var spawnedObject = EnvironmentSpawner.InitialSpawn(initialToSpawn, SandFloor, SandFloorWidth, xSpawn, ySpawn, myTransform);
        PreviousSpawnedObject = spawnedObject.transform;
    }

    // Update is called once per frame
    void Update()
    {

        // At most one tile is added per frame.
        GameObject sandBlock = EnvironmentSpawner.SpawnTerrain(PreviousSpawnedObject, SandFloor, xSpawn, ySpawn, SandFloorWidth, myTransform);
        if (sandBlock != null)
        {
            sandBlock.GetComponent<MoveWithLevel>().SetAlignment(PreviousSpawnedObject.gameObject, SandFloorWidth);
            PreviousSpawnedObject = sandBlock.transform;

            // After a request the counter is 2: tiles one and two stay bare, tile three gets the
            // obstacle, tiles four and five stay bare, and decoration resumes on tile six.
            if (spawnNewObstacle && stopArtifactCounter <= 0)
            {
                Instantiate(obstacleToSpawn, sandBlock.transform.position + obstacleOffset, Quaternion.identity);
                // Set to 4 and then cut to 3 on the same tile.
                stopArtifactCounter = WAIT_FOR_OBSTACLE + 2;
                spawnNewObstacle = false;
            }

            if(stopArtifactCounter > 0)
            {
                --stopArtifactCounter;
            }

            if (!spawnNewObstacle && stopArtifactCounter == 0)
            {
                ArtifactCalculator(sandBlock);
            }
        }

    }

 
    void ArtifactCalculator(GameObject sandBlock)
    {

        // By default the tile keeps the seaweed of the current run.
        int artifact = chosenSeaweed;

        SandArtifactController.ARTIFACT_TYPE type = SandArtifactController.ARTIFACT_TYPE.SEA_WEED;
        float noise = Random.value;

        // Both countdowns start at 0, so the first call starts a new run here and also becomes a
        // special below.
        if (currentSeaweedBlock == 0)
        {
            chosenSeaweed = Random.Range(0, TOTAL_SEAWEEDS);
            // Runs last 10 to 14 tiles, since the int maximum is excluded, and the boundary tile
            // itself gets a random rock.
            currentSeaweedBlock = Random.Range(MIN_CONCURRENT, MAX_CONCURRENT);
            type = SandArtifactController.ARTIFACT_TYPE.ROCKS;

            artifact = SandArtifactController.RANDOM_ARTIFACT;

            // An empty stretch always ends at the next boundary; otherwise there is a 10% chance
            // to begin one that lasts 5 or 6 tiles.
            if (emptySpace)
                emptySpace = false;
            else
            {

                if(noise <= NOISE_NONE)
                {
                    emptySpace = true;
                    currentSeaweedBlock = Random.Range(5, 7);
                }

            }

            
        }

        noise = Random.value;

        // Each tile has its own 10% rock chance; failing that, a 5% chance breaks the run with a
        // random seaweed.
        if (noise <= NOISE_ROCK)
        {
            type = SandArtifactController.ARTIFACT_TYPE.ROCKS;

            artifact = SandArtifactController.RANDOM_ARTIFACT;

        }
        else
        {
            noise = Random.value;
            if (noise <= CHANCE_RANDOM)
            {
                artifact = Random.Range(0, TOTAL_SEAWEEDS);
                type = SandArtifactController.ARTIFACT_TYPE.SEA_WEED;
            }
          
        }

        // A special overrides whatever was chosen above, and the next one comes 10 to 15 tiles
        // later.
        if (currentSpecialBlock == 0)
        {
            currentSpecialBlock = Random.Range(ITERATE_SPEC_MIN, ITERATE_SPEC_MAX);
            type = SandArtifactController.ARTIFACT_TYPE.SPECIAL;

            artifact = SandArtifactController.RANDOM_ARTIFACT;
        }

        // During an empty stretch only rocks and specials are placed.
        if (!emptySpace || type == SandArtifactController.ARTIFACT_TYPE.SPECIAL || type == SandArtifactController.ARTIFACT_TYPE.ROCKS)
            AddArtifact(sandBlock, artifact, type);

        --currentSpecialBlock;
        --currentSeaweedBlock;
    }

    public void SpawnSandOsbtacle(GameObject obstacle, Vector3 offset)
    {
        // Decoration is held off and the obstacle waits for the counter to reach 0 in Update.
        spawnNewObstacle = true;
        stopArtifactCounter = WAIT_FOR_OBSTACLE;
        obstacleToSpawn = obstacle;
        obstacleOffset = offset;

    }

    private void AddArtifact(GameObject sandBlock, int artifact, SandArtifactController.ARTIFACT_TYPE type)
    {
        if (type == SandArtifactController.ARTIFACT_TYPE.SPECIAL)
        {
            float noise = Random.value;
            // 5% of specials become a money chest, which is created without SetType.
            if (noise <= MONEY_CHEST_CHANCE)
            {
                Instantiate(MoneyChest, sandBlock.transform);
                return;
            }
        }

        // Parenting to the tile makes the decoration move with it.
        GameObject artifactObject = Instantiate(Artifact, sandBlock.transform);
        artifactObject.GetComponent<SandArtifactController>().SetType(type, artifact);
    }
}
