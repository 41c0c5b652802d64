/*
 * Decides when and where power-up pickups appear. Start caches spawner positions into land, water
 * and combined arrays and sets the starting spawn chance. Update starts a repeating
 * UpdateProbability, which enables spawning after ActivationDistance and raises the chance step by
 * step up to its maximum. While no power-up is in use, distance builds up, and every
 * CheckSpawnDistance units SpawnPickup rolls once against that chance. On success SetPickup
 * chooses a type weighted by PowerUpInformation and places it at a random spawner of the matching
 * kind. Power-up sequences set the static PowerUpInUse flag to pause all of this.
 */
using UnityEngine;

public class PowerUpSpawner : MonoBehaviour {

    public GameObject[] LandSpawners;
    public GameObject[] WaterSpawners;

    public GameObject LandSpecialSpawners;
    public GameObject WaterSpecialSpawners;

    private Vector3[] LandSpawnPositions;
    private Vector3[] WaterSpawnPositions;
    /// <summary>
    /// Land positions fill the first LandSpawners.Length slots, water positions follow after them.
    /// </summary>
    private Vector3[] AllPositions;
    private Vector3 LandSpecialSpawner;
    private Vector3 WaterSpecialSpawner;

    private PowerUpInformation PickupInfo;

    public float InitialProbabilityToSpawnPickup = 0.2f;
    public float MaxProbabilityToSpawnPickup = 0.4f;
    private float ProbabilityToSpawnPickup;
    /// <summary>
    /// Counts the increments already applied, and is passed to ProgressionControl with
    /// AddToProbabilityDistance to decide the next one.
    /// </summary>
    private int currentDistanceMultiplier = 1;
    public float AddToProbabilityAmount = 0.05f;
    public float AddToProbabilityDistance = 700;
    public float ActivationDistance = 150;
    private float chance = 1.0f;
    private bool CanSpawn = false;

    public float CheckSpawnDistance = 5;

    private float traveledDist = 0;
    /// <summary>
    /// Static, so the bubble and cannon sequences can set it directly to stop new pickups while
    /// they run.
    /// </summary>
    public static bool PowerUpInUse = false;

    // Use this for initialization
    void Start () {
        // A run left through Home or Retry while a power-up ran must not block the new run's pickups.
        PowerUpInUse = false;
        LandSpawnPositions = new Vector3[LandSpawners.Length];
        WaterSpawnPositions = new Vector3[WaterSpawners.Length];
        AllPositions = new Vector3[LandSpawners.Length + WaterSpawners.Length];

        for (int i = 0; i < LandSpawners.Length; i++)
        {
            LandSpawnPositions[i] = LandSpawners[i].transform.position;
            AllPositions[i] = LandSpawners[i].transform.position;
        }
        for(int i = 0; i < WaterSpawners.Length; i++)
        {
            WaterSpawnPositions[i] = WaterSpawners[i].transform.position;
            AllPositions[i + LandSpawners.Length] = WaterSpawners[i].transform.position;
        }

        LandSpecialSpawner = LandSpecialSpawners.transform.position;
        WaterSpecialSpawner = WaterSpecialSpawners.transform.position;

        PickupInfo = GetComponent<PowerUpInformation>();
        ProbabilityToSpawnPickup = InitialProbabilityToSpawnPickup;
    }
	
	// Update is called once per frame
	void Update () {

        // The IsInvoking guard starts the repeat only once; the interval is whatever
        // ProgressionControl.UpdateTimes holds at that moment.
        if (!IsInvoking("UpdateProbability"))
            InvokeRepeating("UpdateProbability", ProgressionControl.UpdateTimes, ProgressionControl.UpdateTimes);

        if (!PowerUpInUse)
        {
            if (CanSpawnPickUp())
            {
                SpawnPickup();
            }
            else
            {
                // Distance is game speed times elapsed time; at speed 10 with CheckSpawnDistance
                // 5, a roll happens about every half second.
                traveledDist += Time.deltaTime * LevelControl.gameSpeed;
            }
        }
    }

    // So doesnt have to check every frame
    private bool CanSpawnPickUp()
    {
        if (traveledDist >= CheckSpawnDistance)
        {
            traveledDist = 0;
            return true;
        }
        else
            return false;
    }

    private void UpdateProbability()
    {
        // Check should start spawning pickups
        if (LevelControl.GetDistance() > ActivationDistance)
            CanSpawn = true;

        if (ProgressionControl.CanProgressWithMax(AddToProbabilityDistance, currentDistanceMultiplier, ProbabilityToSpawnPickup, MaxProbabilityToSpawnPickup))
        {
            ProbabilityToSpawnPickup += AddToProbabilityAmount;
            currentDistanceMultiplier++;
        }
    }

    public void SpawnPickup()
    {
        if (!CanSpawn)
            return;

        // With a chance of 0.2, about one roll in five goes on to choose a pickup.
        chance = Random.value;
        if (chance <= ProbabilityToSpawnPickup)
        {
            SetPickup();
        }
    }

    private void CreatePickup(GameObject pickup, Vector3[] SpawnerList)
    {
        Vector3 position = SpawnerList[Random.Range(0, SpawnerList.Length)];
        // Drops the spawner's z, placing the pickup at z 0.
        Vector3 newPosition = new Vector3(position.x, position.y);
        Instantiate(pickup, newPosition, pickup.transform.rotation);
    }

    private void SetPickup()
    {
        float sum = 0, randNum = Random.value;
        for (int i = 0; i < (int)PowerUpInformation.PType.SIZE; i++)
        {
            if(PickupInfo.GetSpawn(i))
                sum += PickupInfo.GetProbability(i);
        }
        
        // No eligible type means nothing to pick; returning here also avoids dividing by zero
        // below.
        if (Mathf.Approximately(sum, 0))
            return;
        
        // Turned into a reciprocal so weights scale to a total of 1; eligible weights 0.1 and 0.3
        // give cumulative ranges 0.25 and 1.0, so randNum 0.4 picks the second.
        sum = 1f / sum;

        float range = 0;
        for (int i = 0; i < (int)PowerUpInformation.PType.SIZE; i++)
        {
            if (PickupInfo.GetSpawn(i))
                range += PickupInfo.GetProbability(i) * sum;
            // An ineligible type leaves range unchanged, and randNum was already not below that
            // range, so it can never be chosen.
            if (randNum < range)
            {
                if(Mathf.Approximately(PickupInfo.GetSpawnerType(i), (int)PowerUpInformation.PConstants.LAND))
                {
                    CreatePickup(PickupInfo.GetPickup(i), GetLandSpawners());
                }
                else if (Mathf.Approximately(PickupInfo.GetSpawnerType(i), (int)PowerUpInformation.PConstants.WATER))
                {
                    CreatePickup(PickupInfo.GetPickup(i), GetWaterSpawners());
                }
                else
                {
                    // Covers ALL and any other spawner value, using the combined position list.
                    CreatePickup(PickupInfo.GetPickup(i), GetSpawners());
                }

                return;
            }
        }
    }

    public Vector3[] GetSpawners()
    {
        return AllPositions;
    }

    public Vector3[] GetLandSpawners()
    {
        return LandSpawnPositions;
    }

    public Vector3[] GetWaterSpawners()
    {
        return WaterSpawnPositions;
    }

    public Vector3 GetSpecialLandSpawner()
    {
        return LandSpecialSpawner;
    }

    public Vector3 GetSpecialWaterSpawner()
    {
        return WaterSpecialSpawner;
    }
}
