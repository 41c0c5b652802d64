/*
 * Holds the inspector spawn settings for one obstacle type. When FlipX is set, it mirrors the
 * obstacle horizontally on about half of spawns.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    [Header("Obstacle Information")]
    public ObstacleInformation.OType type;
    public float probability;
    public float maxProbability;
    public float probabilityIncrease;
    public float probabilityIncreaseBlocks;
    public int SpaceBetweenObstacles;
    public int SpaceAfterObstacles;
    public ObstacleInformation.OConstants canSpawn;
    public float canSpawnDistance;

    public bool FlipX;
    public ObstacleInformation.OConstants OnlyCave;

    private void Start()
    {
        if (FlipX)
        {
            // Rounding Random.value gives 0 or 1 with roughly equal odds.
            int rand = (int)Mathf.Round(Random.value);
            if (rand == 1)
            {
                // Negating the x scale mirrors the object and all its children.
                transform.localScale = new Vector3(transform.localScale.x * -1f, transform.localScale.y, transform.localScale.z);
            }
        }
    }

}
