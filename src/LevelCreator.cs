using UnityEngine;

/// <summary>
/// Lays terrain to the right of this object, one run of blocks at a time with a water gap between
/// runs, and switches between open ground and cave stretches.
/// </summary>
public class LevelCreator : MonoBehaviour
{
    public GameObject RegularFloor;
    public GameObject[] FloorToSpawn;

    private Transform myTransform;
    private GameObject previouslySpawnedFloor;
    private ObstacleSpawner myObstacleSpawner;
    private FloorInformation FloorInfo;
    private AudioController audioController;

    public int MAX_BLOCKS = 35;
    public int MIN_BLOCKS = 25;

    public int MAX_SPACE_BETWEEN_TERRAINS = 35;
    public int MIN_SPACE_BETWEEN_TERRAINS = 25;
    private int blockCount; //current position of block in the array of floors
    private int blocksToSpawn; //amount of blocks to spawn for this terrain
    private bool canCreate; //can we create a new terrain?
    private bool noObstacleSpawn = true;

    private float currentWaterSpace; //current space to fill between terrains
    private float blockWidth; //block X width
    private float blockHeight;
    private bool canSpawnObstOnBR = false;

    //--- Special Info ---
    [Header("Special Floor Settings")]

    //Indexes
    private const int SF_ARR_POSITION = 0;
    private const int SF_ARR_SIZE = 1;
    private const int SF_NULL = 0;

    private int SF_MIN_BLOCKS_TO_SPAWN = 2; //minimum amount of blocks in a group of special floors
    //--- End Special Info ---

    [Header("Cave Settings")]
    public GameObject caveEntrance;
    public GameObject caveWall;
    public GameObject caveWallBottom;
    public GameObject caveWallTop;

    private Transform topCave;

    private float caveSize;
    private float caveWallY;
    public bool spawnCave = false;
    public bool canSpawnCaveObstacle = false; //ObstacleInformation will check this

    private int caveLength;
    private bool startCave = false;
    private bool endCave = false;
    public int MAX_BLOCKS_PROG_MAX = 50;
    public int MAX_BLOCKS_PROG_ADD = 2;
    public int MAX_BLOCKS_PROG_DIST = 250;
    public int MAX_BLOCKS_PROG_MULTIPLIER = 1;

    public int DIST_TO_ACT_OBST_ON_BRFLOOR = 1100;
    public int MaxCaveLength = 50;
    public int MinCaveLength = 30;

    public float cave_MinDistanceToSpawn = 100f;
    public float cave_RespawnDistMax = 200f;
    public float cave_RespawnDistMin = 150f;
    private int cave_obstNullCounterAMT = 3; //amount to count before spawning an obstacle.
    private int cave_obstNullCounter = 3; //how many blocks to count before spawning an obstacle.
    private const int NO_CAVE_ARTIFACT = -1;
    private Transform lastSpawnedCave;

    void Awake()
    {
        myTransform = this.GetComponent<Transform>(); //current position of Level Creator
        currentWaterSpace = MAX_SPACE_BETWEEN_TERRAINS; //leaves a body of water between the beginning terrain and the ground
        myObstacleSpawner = this.GetComponent<ObstacleSpawner>();
        FloorInfo = this.GetComponent<FloorInformation>();
        InitialTerrain();

        caveSize = caveWall.GetComponent<SpriteRenderer>().sprite.bounds.size.x;
        caveWallY = myTransform.position.y + (caveSize / 2);
    }

    void Start()
    {
        audioController = FindObjectOfType<AudioController>();
    }

    public GameObject GetTutorialBlock()
    {
        return tutorialStore;
    }
    public GameObject GetTutorialBroken()
    {
        return brokenBlock;
    }

    private GameObject tutorialStore;
    private GameObject brokenBlock;
    private bool resetting = false;

    private void InitialTerrain()
    {
        UpdateBlockSize(RegularFloor);
        blocksToSpawn = 40;
        FloorToSpawn = new GameObject[blocksToSpawn];
        for (int i = 0; i < blocksToSpawn; i++)
        {
            FloorToSpawn[i] = RegularFloor;
            // Places the 40 starting blocks so the last one sits four block widths right of this
            // object; the ones before it are already on screen when play begins.
            SpawnBlock(myTransform.position.x + (blockWidth * 4) - (blockWidth * (blocksToSpawn - i)));
            if (i == 32)
            {
                tutorialStore = previouslySpawnedFloor; //Save at this position so we can position the tutorial before moving onto the restart part
            }
        }
        // Starts with a water gap of MAX_SPACE_BETWEEN_TERRAINS before the first random terrain.
        canCreate = false;
        noObstacleSpawn = false;
    }

    void Update()
    {
        if (!canCreate) //water space is not being filled
        {
            if (currentWaterSpace > 0)
            {
                // The gap is measured in distance scrolled, so a faster game clears it in less
                // time.
                currentWaterSpace -= LevelControl.gameSpeed * Time.deltaTime; //leaves water space
            }
            else
            {
                ResetTerrainVariables();
            }
        }
        else
        {
            SpawnNewTerrain();
        }

        // Obstacles on special floor tiles stay off until this distance; once on, they stay on.
        if(!canSpawnObstOnBR && LevelControl.GetDistance() >= DIST_TO_ACT_OBST_ON_BRFLOOR)
        {
            canSpawnObstOnBR = true;
        }

        if (spawnCave)
        {
            SpawnCave();
        }
        else
        {
            CheckCaveSpawn();
        }

        if (!IsInvoking("UpdateProgression"))
        {
            // Started here, not in Start, and guarded by IsInvoking so only one repeating call is
            // ever scheduled.
            InvokeRepeating("UpdateProgression", ProgressionControl.UpdateTimes, ProgressionControl.UpdateTimes);
        }
    }

    private void UpdateProgression()
    {
        // Both bounds grow by the same step, so terrain length stays a range of fixed width; with
        // ADD 2, 25..35 becomes 27..37.
        if(ProgressionControl.CanProgressWithMax(MAX_BLOCKS_PROG_DIST, MAX_BLOCKS_PROG_MULTIPLIER, MAX_BLOCKS, MAX_BLOCKS_PROG_MAX))
        {
            MAX_BLOCKS += MAX_BLOCKS_PROG_ADD;
            MIN_BLOCKS += MAX_BLOCKS_PROG_ADD;
            MAX_BLOCKS_PROG_MULTIPLIER++;
        }
    }

    //Resets variables, set Special Floors
    private void ResetTerrainVariables()
    {
        // Random.Range with ints excludes the max, so the gap is MIN..MAX-1 and the block count
        // below is MIN_BLOCKS..MAX_BLOCKS-1.
        currentWaterSpace = Random.Range(MIN_SPACE_BETWEEN_TERRAINS, MAX_SPACE_BETWEEN_TERRAINS);
        canCreate = true;

        blockCount = 0;
        blocksToSpawn = Random.Range(MIN_BLOCKS, MAX_BLOCKS);

        FloorToSpawn = new GameObject[blocksToSpawn];
        // Cleared so the first block of a new terrain is not aligned to the last block across the
        // water.
        previouslySpawnedFloor = null;
        for (int i = 0; i < blocksToSpawn; i++)
        {
            FloorToSpawn[i] = RegularFloor; //initialize with regular terrain;
        }

        SetSpecialFloorSpawn();
    }
    //Creates blocks for a single terrain until the amount of blocks specified is spawned
    private void SpawnNewTerrain()
    {
        //Reached the limit of blocks So Stop creating
        if (blockCount == blocksToSpawn)
        {
            // Setting canCreate false makes Update count down the next water gap.
            canCreate = false;
            return;
        }

        if (blockCount == 0)
        {
            SpawnBlock(myTransform.position.x);
            return;
        }

        // A new block is only added once the previous one has scrolled left of this object, which
        // keeps the blocks edge to edge.
        if (previouslySpawnedFloor.transform.position.x < myTransform.position.x)
        {
            SpawnBlock(previouslySpawnedFloor.transform.position.x);
        }
    }

    //Gets bounds of Block, Needed to set new block in the aligned position
    private void UpdateBlockSize(GameObject floor)
    {
        Sprite sprite = floor.GetComponent<FloorSettings>().GetActiveSprite();
        // The width is the sprite width less its right border and pivot offset, so neighbouring
        // blocks overlap by that much and show no seam.
        blockWidth = Mathf.Abs(sprite.bounds.size.x - (sprite.border.z / sprite.pixelsPerUnit) - (sprite.pivot.x / sprite.pixelsPerUnit));
        blockHeight = sprite.bounds.size.y;
    }

    //Spawns Floor and sets all attributes
    private void SpawnBlock(float lastX)
    {
        // Block sizes are re-read only when the floor type changes, because special floors can
        // have a different sprite.
        if ((previouslySpawnedFloor != null) && (FloorToSpawn[blockCount - 1] != FloorToSpawn[blockCount])) //sets new alignment if special floor is different from previous;
        {
            UpdateBlockSize(previouslySpawnedFloor);
        }

        GameObject spawnF = FloorToSpawn[blockCount];

        //Get position of next block
        Vector3 fPosition = new Vector3(lastX + blockWidth, myTransform.position.y, spawnF.transform.position.z);

        //Spawn block
        GameObject newF = Instantiate(spawnF, fPosition, Quaternion.identity, this.gameObject.transform);
        // Blocks move themselves at the current game speed; speed changes after spawning are not
        // applied here.
        newF.GetComponent<Rigidbody2D>().velocity = new Vector3(-LevelControl.gameSpeed , 0f);

        //Sets alignment of new block (Other way around also)
        if (previouslySpawnedFloor != null)
        {
            newF.GetComponent<FloorSettings>().SetAlignment(previouslySpawnedFloor, blockWidth);
        }

        previouslySpawnedFloor = newF; //holds previous Floor;

        SetSides(newF);

        if(blockCount > 0)
        {
            // Keeps the first special block that follows a regular one; GetTutorialBroken returns
            // it.
            if(FloorToSpawn[blockCount - 1] == RegularFloor && FloorToSpawn[blockCount] != RegularFloor)
            {
                brokenBlock = newF;
            }
        }

        // Cave entrance and exit are only placed in the middle part of a terrain, after a
        // countdown of cave_obstNullCounter blocks; those blocks get no obstacles.
        if (startCave && blockCount > (blocksToSpawn / 3) && blockCount < blocksToSpawn - (3 + cave_obstNullCounter))
        {
            if (cave_obstNullCounter == 0)
            {
                SetCave(newF);
            }
            else
            {
                cave_obstNullCounter--;
            }
        }else if (endCave && blockCount > (blocksToSpawn / 3) && blockCount < blocksToSpawn - (3 + cave_obstNullCounter))
        {
            //Spawn Cave EXIT here 
            if (cave_obstNullCounter == 0)
            {
                SetCave(newF);
            }
            else
            {
                cave_obstNullCounter--;
            }
        }
        else if (!noObstacleSpawn)
        {
            if (FloorToSpawn[blockCount] != RegularFloor)
            {
                if (canSpawnObstOnBR)
                {
                    myObstacleSpawner.SpawnObstacle(blocksToSpawn, blockCount, newF, blockHeight);
                }
            }
            else
            {
                myObstacleSpawner.SpawnObstacle(blocksToSpawn, blockCount, newF, blockHeight);
            }
            
        }


        // Must run last, since every check above reads the current index.
        ++blockCount;
    }

    //Sets Sides for Water Spawning
    private void SetSides(GameObject newF)
    {
        // The edge sides mark where water meets a block: terrain ends, and borders between regular
        // and special runs.
        if (blockCount == 0)
        {
            newF.GetComponent<FloorSettings>().EndingSide = FloorSettings.Side.LEFT;
        }
        else if (blockCount == blocksToSpawn - 1)
        {
            newF.GetComponent<FloorSettings>().EndingSide = FloorSettings.Side.RIGHT;
        }
        else if (FloorToSpawn[blockCount - 1] == RegularFloor && FloorToSpawn[blockCount] != RegularFloor)
        {
            newF.GetComponent<FloorSettings>().EndingSide = FloorSettings.Side.LEFT;
        }
        else if (FloorToSpawn[blockCount] != RegularFloor && FloorToSpawn[blockCount + 1] == RegularFloor)
        {
            newF.GetComponent<FloorSettings>().EndingSide = FloorSettings.Side.RIGHT;
        }
    }

    //Creates new Floor to spawn. Also changes the amount of blocks to spawn. (This happens when the player loses)
    //Empties current Floors and spawns regular one.
    //Returns the floor so the player knows when to stop Running
    public GameObject ResetOnDeath()
    {
        // Five block widths of spare space so the safe terrain does not overlap blocks already
        // placed.
        float resetGap = blockWidth * 5f; //just to keep a little gap between current floor and new one if needed
        float xPos = myTransform.position.x + resetGap; //where the new flood should spawn

        GameObject returnFloor;

        int addToBlcks = 5;
        //You died exactly when a new terrain was being spawned
        if (blockCount == 0 || blockCount == blocksToSpawn)
        {
            if(previouslySpawnedFloor != null)
            {
                if(previouslySpawnedFloor.transform.position.x > myTransform.position.x)
                {
                    xPos = previouslySpawnedFloor.transform.position.x + resetGap;
                }
            }
            returnFloor = CreateResetTerrain(xPos);
        }
        else if(FloorToSpawn[blockCount] != RegularFloor) //special floor is spawning so spawn 2 more special blocks, then regular ones
        {
            GameObject tempFloor = FloorToSpawn[blockCount];
            GameObject lastFloor = FloorToSpawn[blockCount - 1];
            // Rebuilding the array with blockCount + 5 entries shortens the current terrain to
            // five more blocks; the last spawned entry is kept for the sides and the broken block,
            // earlier ones are left null but are never read again.
            blocksToSpawn = blockCount + addToBlcks;
            FloorToSpawn = new GameObject[blocksToSpawn];
            FloorToSpawn[blockCount - 1] = lastFloor;
            FloorToSpawn[blockCount] = tempFloor;
            // The special run gets two more blocks so it ends with a proper right edge before
            // regular floor.
            FloorToSpawn[blockCount + 1] = tempFloor;
            for (int i = 0; i < addToBlcks - 2; i++)
            {
                FloorToSpawn[blockCount + 2 + i] = RegularFloor;
            }
            for (int i = 0; i < addToBlcks; i++)
            {
                SpawnBlock(previouslySpawnedFloor.transform.position.x);
            }
            returnFloor = CreateResetTerrain(previouslySpawnedFloor.transform.position.x + resetGap);
        }
        else //just spawn regular floors.
        {
            blocksToSpawn = blockCount + addToBlcks;
            FloorToSpawn = new GameObject[blocksToSpawn];
            for (int i = 0; i < addToBlcks; i++)
            {
                FloorToSpawn[blockCount + i] = RegularFloor;
            }
            for (int i = 0; i < addToBlcks; i++)
            {
                SpawnBlock(previouslySpawnedFloor.transform.position.x);
            }
            returnFloor = CreateResetTerrain(previouslySpawnedFloor.transform.position.x + resetGap);
        }

        return returnFloor;
    }

    //Creates Small Terrain to keep player from dying immediately after spawning; Returns this terrain
    private GameObject CreateResetTerrain(float startX)
    {
        canCreate = false;
        // A gap 1.5 times the widest normal one follows the safe terrain.
        currentWaterSpace = MAX_SPACE_BETWEEN_TERRAINS * 1.5f;
        blocksToSpawn =  8;
        blockCount = 0;
        FloorToSpawn = new GameObject[blocksToSpawn];
        GameObject returnFloor = null;
        previouslySpawnedFloor = null;
        // No obstacles on the safe terrain; the flag is turned back on after the loop.
        noObstacleSpawn = true;
        for (int i = 0; i < blocksToSpawn; i++)
        {
            FloorToSpawn[i] = RegularFloor;
            SpawnBlock(startX + (blockWidth * i));
            // Returns the block at index 8/3 = 2, so the player stops a little way into the safe
            // terrain.
            if(i == (blocksToSpawn / 3))
            {
                returnFloor = previouslySpawnedFloor;
            }
        }
        noObstacleSpawn = false;

        return returnFloor;
    }

    //Checks if Special Floor can spawn
    //Creates a certain amount of Special Floors
    //Gets random position for each special Floor
    private void SetSpecialFloorSpawn()
    {
        if (!CanSpawnSpecial())
        {
            return; //cannot spawn special floors so don't bother :)
        }

        int[,] SF_Properties;

        // Keeps the last two blocks and the first block out of special runs, so the terrain always
        // begins and ends on regular floor.
        int lastSpecialIndex = blocksToSpawn - 2 - 1;
        // The upper bound is exclusive: with fewer than 40 blocks ceil(5%) is at most 2, giving
        // one group; 40 blocks gives 2, so still one group.
        int amount = Random.Range(1, (int)Mathf.Ceil(0.05f * blocksToSpawn));
        if (amount == 0)
        {
            return;
        }
        float maxSPSpace = blocksToSpawn - 2 * (amount + 1);
        // Each group may be up to a quarter of the space left after two-block gaps; with 30 blocks
        // and one group that is (30-4)*0.25 = 6.
        int maxGroupSize = (int)(maxSPSpace * 0.25);

        // When the upper bound is below 2, Clamp gives that upper bound, so the minimum run can
        // fall under 2.
        SF_MIN_BLOCKS_TO_SPAWN = Mathf.Clamp(SF_MIN_BLOCKS_TO_SPAWN, 2, maxGroupSize);
        
        SF_Properties = new int[amount, 2]; //< spawnindex, size to spawn >

        //we only need to know where to place the objects, and how many to place
        for (int i = 0; i < amount; i++)
        {
            int cnt = Random.Range(SF_MIN_BLOCKS_TO_SPAWN, maxGroupSize);
            int ind = Random.Range(2, 2 + maxGroupSize);
            
            if(i != 0)
            {
                // The next group starts at least two blocks after the previous one ends, which
                // leaves a regular gap between runs.
                int prev = 2 + (SF_Properties[i - 1, SF_ARR_POSITION] + SF_Properties[i - 1, SF_ARR_SIZE]);

                ind = Random.Range(prev, prev + maxGroupSize);
            }

            // A zero-size entry marks the end; SelectSpecialBlock stops at the first one.
            if (ind + SF_MIN_BLOCKS_TO_SPAWN > lastSpecialIndex)
            {
                SF_Properties[i, SF_ARR_POSITION] = SF_NULL;
                SF_Properties[i, SF_ARR_SIZE] = SF_NULL;
                break;
            }

            //correct var if necessary
            if(ind + cnt > lastSpecialIndex)
            {
                ind = Random.Range(ind, lastSpecialIndex - SF_MIN_BLOCKS_TO_SPAWN);
                cnt = Random.Range(SF_MIN_BLOCKS_TO_SPAWN, lastSpecialIndex - ind);
            }

            // Adding 1 shifts the run one block right, so it never starts at index 0 or 1.
            SF_Properties[i, SF_ARR_POSITION] = ind + 1;
            SF_Properties[i, SF_ARR_SIZE] = cnt;
        }

        //we have position and size of specials, now to select which one to spawn
        SelectSpecialBlock(SF_Properties, amount);
    }

    //Check if we should set a special spawn
    private bool CanSpawnSpecial()
    {
        //for each object
        for(int i = 0; i < (int)FloorInformation.FType.SIZE; i++)
        {
            //spawn value
            if (FloorInfo.GetSpawn(i))
            {
                return true;
            }
        }

        return false;
    }

    //Choose special floor to spawn and give positioning and size to spawn
    private void SelectSpecialBlock(int[,] SF_Properties, int Size)
    {
        GameObject chosenFloor; //block to set as the special floor
        for(int i = 0; i < Size; i++)
        {
            chosenFloor = ChooseSpecialFloor(); //choose which floor to spawn
            for (int j = 0; j < SF_Properties[i, SF_ARR_SIZE]; j++)
            {
                if(SF_Properties[i,SF_ARR_SIZE] == 0)
                {
                    return;
                }

                FloorToSpawn[SF_Properties[i, SF_ARR_POSITION] + j] = chosenFloor;
            }
        }
    }

    //Choose Special Block based on probability
    private GameObject ChooseSpecialFloor()
    {
        float max = 0f;
        float chosenP = Random.Range(0f, 1f);

        // Only floor types 0 and 1 are considered, matching CanSpawnSpecial.
        for(int i = 0; i < (int)FloorInformation.FType.SIZE; i++)
        {
            //Object can spawn
            if (FloorInfo.GetSpawn(i))
            {
                max += FloorInfo.GetProbability(i);
            }
        }

        if (Mathf.Approximately(max, 0f))
            return RegularFloor;

        // Probabilities are scaled down only when their sum is over 1; with a sum under 1 the rest
        // of the roll falls through to regular floor.
        if(max > 1f)
        {
            max = 1f / max;
        }
        else
        {
            max = 1f;
        }

        float current = 0f;
        for(int i = 0; i < (int)FloorInformation.FType.SIZE; i++)
        {
            if (FloorInfo.GetSpawn(i))
            {
                current += FloorInfo.GetProbability(i) * max;
            }

            // Checked even for types that cannot spawn, but their share adds nothing, so they can
            // only pick up a roll already below current.
            if(chosenP < current)
            {
                return FloorInfo.GetFloor(i);
            }
        }

        return RegularFloor;
    }

    private void SpawnCave()
    {
        if (lastSpawnedCave.position.x < myTransform.position.x)
        {
            // Half the time no wall in this column shows an artifact; otherwise one of the three
            // walls does, chosen by 0..2.
            float artifactRoll = Random.Range(0f, 1f);
            int artifactWallIndex = Random.Range(0, 3);
            if(artifactRoll <= 0.5f)
            {
                artifactWallIndex = NO_CAVE_ARTIFACT;
            }

            //side walls upward.
            GameObject caveWalls = Instantiate(caveWall, new Vector2(lastSpawnedCave.position.x + (caveSize), caveWallY), Quaternion.identity, myTransform);
            caveWalls.GetComponent<MoveWithLevel>().SetAlignment(lastSpawnedCave.gameObject, caveSize);

            if(artifactWallIndex == 0)
            {
                caveWalls.GetComponent<CaveController>().activateArtifact = true;
            }

            lastSpawnedCave = caveWalls.transform;

            //floor
            SpawnCaveBlocks(artifactWallIndex);

            //subtract block pool
            caveLength--;
        }

        //top
        if(topCave.position.x < myTransform.position.x)
        {
            // The top is a separate chain that goes forward on its own, aligned to the last top
            // piece.
            GameObject cTop = topCave.gameObject;
            topCave = Instantiate(caveWallTop
                                , new Vector2(topCave.position.x + (caveSize), topCave.position.y)
                                , Quaternion.identity, myTransform).transform;
            topCave.GetComponent<MoveWithLevel>().SetAlignment(cTop, caveSize);
        }

        // Once the wall count runs out, the exit is placed by the next terrain's middle section.
        if (caveLength <= 0){
            endCave = true;
            canSpawnCaveObstacle = false;
        }
    }

    private void SpawnCaveBlocks(int blockForArtifact)
    {
        //bottom
        Instantiate(caveWallBottom
                        , new Vector2(lastSpawnedCave.position.x, lastSpawnedCave.position.y - (caveSize / 2))
                        , Quaternion.identity, lastSpawnedCave);

        //sides
        for (int i = 0; i < 2; i++)
        {
            //side walls upward.
            GameObject caveWalls = Instantiate(caveWall
                                            , new Vector2(lastSpawnedCave.position.x, lastSpawnedCave.position.y + (caveSize * (i + 1)))
                                            , Quaternion.identity, lastSpawnedCave);
            caveWalls.GetComponent<MoveWithLevel>().enabled = false; //dont move independently, since we're already moving with the floor
            // Index 0 here is the column's base wall, so an artifact value of 1 or 2 picks one of
            // these stacked walls; -1 picks none.
            if (i + 1 == blockForArtifact)
            {
                caveWalls.GetComponent<CaveController>().activateArtifact = true;
            }
        }
    }

    private void CheckCaveSpawn()
    {
        if (spawnCave)
        {
            return;
        }

        // Only flags the request; the entrance itself is laid by SpawnBlock on a later terrain.
        if(cave_MinDistanceToSpawn < LevelControl.GetDistance())
        {
            startCave = true;
            
        }
    }



    private void SetCave(GameObject floor)
    {
        if (startCave)
        {
            GameObject CaveEnter = Instantiate(caveEntrance
                                            , floor.transform.position, Quaternion.identity, myTransform);
            float entranceHX = CaveEnter.GetComponent<SpriteRenderer>().bounds.extents.x;
            float entranceX = CaveEnter.transform.position.x + (caveSize / 2);

            Transform[] ObjChild = CaveEnter.GetComponentsInChildren<Transform>();
            foreach (Transform tChild in ObjChild)
            {
                // The child named TopSpawner fixes where the top chain starts; it is then replaced
                // by a new top piece at the same position.
                if(tChild.name == "TopSpawner")
                {
                    topCave = tChild;
                }
            }

            GameObject backCave = Instantiate(caveWall, new Vector2(entranceX , caveWallY), Quaternion.identity, myTransform);
            backCave.GetComponent<MoveWithLevel>().SetAlignment(CaveEnter, entranceHX);
            lastSpawnedCave = backCave.transform;
            SpawnCaveBlocks(NO_CAVE_ARTIFACT);

            caveLength = Random.Range(MinCaveLength, MaxCaveLength);
            topCave = Instantiate(caveWallTop
                                , topCave.position
                                , Quaternion.identity, myTransform).transform;
            topCave.GetComponent<MoveWithLevel>().SetAlignment(CaveEnter, entranceHX);

            spawnCave = true;
            startCave = false;

            //Make obstacles cave-active;
            canSpawnCaveObstacle = true;

            //counter to spawn obstacles
            cave_obstNullCounter = cave_obstNullCounterAMT;

            audioController.ChangeToCaveMusic();
        }
        else
        {
            // A top piece still ahead of this object would stick past the exit, so it is removed
            // at once.
            if(topCave.position.x > myTransform.position.x)
            {
                DestroyImmediate(topCave.gameObject);
            }
            GameObject CaveEnd = Instantiate(caveEntrance
                                    ,new Vector2(lastSpawnedCave.position.x + (caveSize / 2)- 0.15978f, myTransform.position.y), Quaternion.identity, myTransform);
            CaveEnd.GetComponent<SpriteRenderer>().flipX = true;
            CaveEnd.GetComponent<MoveWithLevel>().SetAlignment(lastSpawnedCave.gameObject, caveSize - 0.15978f);

            // The next cave may start only after a random 150..200 more distance by default.
            cave_MinDistanceToSpawn = LevelControl.GetDistance() + Random.Range(cave_RespawnDistMin, cave_RespawnDistMax);
            spawnCave = false;
            endCave = false;

            //counter to spawn obstacles
            cave_obstNullCounter = cave_obstNullCounterAMT;

            audioController.ChangeToGameMusic();
        }
    }
}
