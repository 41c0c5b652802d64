/*
 * Spawns level scenery and creatures as the run goes on. A random sand artifact appears at the
 * bottom-of-world position, and a random water artifact appears at a random water spawner, each
 * time LevelControl.GetDistance passes the next multiple of that kind's spawn length. Fish appear
 * on a fixed timer at random fish spawners. Start spawns one of each kind before the distance
 * checks begin, and every water item and fish gets a random speed through its MoveWithLevel
 * component.
 */
using UnityEngine;

public class ArtifactSpawner : MonoBehaviour
{

    public GameObject[] SandArtifacts;
    public GameObject[] WaterArtifacts;
    public GameObject[] WaterArtifactSpawners;

    public GameObject bottomOfWorld;

    public float waterSpawnLength;
    public float sandSpawnLength;

    const float MIN_SPEED = 1f;
    const float MAX_SPEED = 1.5f;

    [Header("Fish Setting")]

    public GameObject[] fishes;
    public GameObject[] fishSpawners;
    public float timeIntervals;


    const float MIN_FISH_SPEED = 1f;
    const float MAX_FISH_SPEED = 2.5f;

    /// <summary>
    /// Counts how many spawn lengths have been reached so far, starting at 1 because Start has
    /// already covered the first stretch.
    /// </summary>
    private int multiplierWater = 1;
    private int multiplier = 1;
    // Use this for initialization
    void Start()
    {
        SpawnRandom();
        SpawnRandomWater();

        // Called by method name, so the first fish comes after timeIntervals seconds and then one
        // more every timeIntervals seconds.
        InvokeRepeating("SpawnRandomFish", timeIntervals, timeIntervals);
    }

    // Update is called once per frame
    void Update()
    {
        // With sandSpawnLength 20, the first spawn here waits for distance above 20 and the next
        // for distance above 40. If distance jumps past several multiples at once, only one spawn
        // happens per frame.
        if (multiplier * sandSpawnLength < LevelControl.GetDistance())
        {
            SpawnRandom();
            multiplier++;
        }
        if (multiplierWater * waterSpawnLength < LevelControl.GetDistance())
        {
            SpawnRandomWater();
            multiplierWater++;
        }
    }

    void SpawnRandom()
    {
        //chose random artifact
        GameObject randomArtifact = SandArtifacts[Random.Range(0, SandArtifacts.Length)];

        Instantiate(randomArtifact, bottomOfWorld.transform.position, Quaternion.identity);
    }

    void SpawnRandomWater()
    {
        GameObject itemToSpawn = WaterArtifacts[Random.Range(0, WaterArtifacts.Length)];
        Transform posToSpawn = WaterArtifactSpawners[Random.Range(0, WaterArtifactSpawners.Length)].transform;

        GameObject itemSpawned = Instantiate(itemToSpawn, posToSpawn.position, Quaternion.identity);
        // The second argument is true for water items and false for fish.
        itemSpawned.GetComponent<MoveWithLevel>().ActivateSpecialSpeed(Random.Range(MIN_SPEED, MAX_SPEED), true);
    }

    void SpawnRandomFish()
    {
        GameObject itemToSpawn = fishes[Random.Range(0, fishes.Length)];
        Transform posToSpawn = fishSpawners[Random.Range(0, fishSpawners.Length)].transform;

        GameObject itemSpawned = Instantiate(itemToSpawn, posToSpawn.position, Quaternion.identity);
        //Deciding if we actually spawn left or right
        int direction = (int)Mathf.Round(Random.value);
        if (direction == 1)
        {
            // The direction 1 branch passes an extra true and mirrors the sprite on x so it faces
            // the other way.
            itemSpawned.GetComponent<MoveWithLevel>().ActivateSpecialSpeed(Random.Range(MIN_FISH_SPEED, MAX_FISH_SPEED), false, true);
            itemSpawned.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            itemSpawned.GetComponent<MoveWithLevel>().ActivateSpecialSpeed(Random.Range(MIN_FISH_SPEED, MAX_FISH_SPEED), false);
        }

        // A second, independent coin flip sets the "Straight" bool on the child Animator.
        int animation = (int)Mathf.Round(Random.value);
        if (animation == 1)
            itemSpawned.GetComponentInChildren<Animator>().SetBool("Straight", true);

    }
}
