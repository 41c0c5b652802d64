/*
 * Keeps a table of power-up spawn data, filled at Start from each pickup prefab's PowerUpSettings,
 * and ramps spawn chances while the game moves. Rows are indexed by PType rather than by order in
 * Pickup; the POSITION column maps a type back to its prefab slot. Each frame with positive game
 * speed, a locked type unlocks once the run distance passes its threshold. An unlocked type's
 * probability grows by its per-frame increase until capped at its maximum. PowerUpSpawner reads
 * the table through the getters.
 */
using UnityEngine;

public class PowerUpInformation : MonoBehaviour {

    /// <summary>
    /// Stored in the float table as their integer values: FALSE 0, TRUE 1, LAND 2, WATER 3, ALL 4.
    /// </summary>
    public enum PConstants { FALSE, TRUE, LAND, WATER, ALL };
    public enum PType { JET_PACK, BUBBLE, SHIELD, WINGS, SNOW_MOBILE, CANNON, SUBMARINE, SIZE };
    public enum PInfo : int { POSITION, CAN_SPAWN, CURRENT_PROBABILITY, PROBABILITY_INCREASE, CAN_SPAWN_DISTANCE, MAX_PROBABILITY, SPAWNER_TYPE, SIZE };

    public GameObject[] Pickup = new GameObject[(int)PType.SIZE];
    /// <summary>
    /// Every column is float, so flags, enum values and prefab indices are kept as floats and cast
    /// back when read.
    /// </summary>
    public float[,] PickupInfo = new float[(int)PType.SIZE, (int)PInfo.SIZE];

	// Use this for initialization
	void Start () {
        for (int i = 0; i < Pickup.Length; i++)
        {
            PowerUpSettings pickSettings = Pickup[i].GetComponent<PowerUpSettings>();
            int type = (int)pickSettings.type;
            PickupInfo[type, (int)PInfo.POSITION] = i;
            PickupInfo[type, (int)PInfo.CAN_SPAWN] = (int)pickSettings.canSpawn;
            PickupInfo[type, (int)PInfo.CURRENT_PROBABILITY] = pickSettings.probability;
            // The increase is split over blocks; for example 0.1 over 10 blocks adds 0.01 on each
            // frame's update.
            PickupInfo[type, (int)PInfo.PROBABILITY_INCREASE] = (pickSettings.probabilityIncrease / pickSettings.probabilityIncreaseBlocks);
            PickupInfo[type, (int)PInfo.CAN_SPAWN_DISTANCE] = pickSettings.canSpawnDistance;
            PickupInfo[type, (int)PInfo.MAX_PROBABILITY] = pickSettings.maxProbability;
            PickupInfo[type, (int)PInfo.SPAWNER_TYPE] = (int)pickSettings.spawnerType;
        }
    }
	
	// Update is called once per frame
	void Update () {
        if (LevelControl.gameSpeed > 0)
            UpdatePickup();
    }

    private void UpdatePickup()
    {
        for (int i = 0; i < (int)PType.SIZE; i++)
        {
            if (PickupInfo[i, (int)PInfo.CAN_SPAWN] == (int)PConstants.FALSE)
            {
                if (LevelControl.GetDistance() > PickupInfo[i, (int)PInfo.CAN_SPAWN_DISTANCE])
                {
                    PickupInfo[i, (int)PInfo.CAN_SPAWN] = (int)PConstants.TRUE;
                }
            }
            else
            {
                if (PickupInfo[i, (int)PInfo.CURRENT_PROBABILITY] < PickupInfo[i, (int)PInfo.MAX_PROBABILITY])
                {
                    // Example: current 0.28, max 0.3, step 0.05 gives 0.33 this frame, and the
                    // next frame's else branch clamps it back to 0.3.
                    PickupInfo[i, (int)PInfo.CURRENT_PROBABILITY] += PickupInfo[i, (int)PInfo.PROBABILITY_INCREASE];
                }
                else
                {
                    PickupInfo[i, (int)PInfo.CURRENT_PROBABILITY] = PickupInfo[i, (int)PInfo.MAX_PROBABILITY];
                }
            }
        }
    }
    
    public bool GetSpawn(int pick)
    {
        return ((int)PickupInfo[pick, (int)PInfo.CAN_SPAWN] == (int)PConstants.TRUE);
    }

    public float GetProbability(int pick)
    {
        return PickupInfo[pick, (int)PInfo.CURRENT_PROBABILITY];
    }

    public GameObject GetPickup(int pick)
    {
        return Pickup[(int)PickupInfo[pick, (int)PInfo.POSITION]];
    }

    /// <summary>
    /// Returns the enum's integer value as a float; PowerUpSpawner compares it with
    /// Mathf.Approximately.
    /// </summary>
    public float GetSpawnerType(int pick)
    {
        return (int)PickupInfo[pick, (int)PInfo.SPAWNER_TYPE];
    }
}
