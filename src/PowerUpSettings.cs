using UnityEngine;

/*  CLASS: PowerUpSettings
 *  DESC: Specific information about each power up object.
          If the power up object doesn't have this class, it cannot spawn.
 */
public class PowerUpSettings : MonoBehaviour
{
    [Header("Pickup Information")]
    public PowerUpInformation.PType type;
    /// <summary>
    /// Spawn tuning values; probabilities are fractions from 0 to 1.
    /// </summary>
    public float probability;                                       //Probability that it spawns (0 - 1)
    public float maxProbability;                                    //Max probability the power up can spawn (0 - 1)
    public float probabilityIncrease;                               //Probability increase after it spawns in the level (0 - 1)    
    public float probabilityIncreaseBlocks;                         //On how many blocks the probability the increased.
    public PowerUpInformation.PConstants canSpawn;                  //Does the power up spawn by the ground or middle air?
    /// <summary>
    /// Only used when the power-up may spawn in mid air.
    /// </summary>
    public float canSpawnDistance;                                  //If the power up can spawn in the middle of air, what's the distance between the power up and the ground.
    public PowerUpInformation.PConstants spawnerType;               //The location that causes the power up to spawn (ie. blocks, or the powerup spawner).
}
