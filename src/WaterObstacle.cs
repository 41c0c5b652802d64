/*
 * Holds inspector-set spawn settings for one water obstacle: type, probability values, a spawn
 * constraint and distances. It has no behaviour.
 */
using UnityEngine;

public class WaterObstacle : MonoBehaviour
{
    [Header("Obstacle Information")]
    public WaterObstacleInformation.OType type;
    public float probability;
    public float maxProbability;
    public float probabilityIncrease;
    public float probabilityIncreaseBlocks;
    public WaterObstacleInformation.OConstants canSpawn;
    public float canSpawnDistance;
    public bool oneAlive;
    public float distanceForNewSpawn;
    public bool sand;
}
