using UnityEngine;

/*  CLASS: WorldDefiners
 *  DESC: Holds the markers the scene places at the water line and at the bottom and top of the world.
 *        The static getters give their world heights to every script.
 */
public class WorldDefiners : MonoBehaviour
{
    public Transform waterLine;
    public Transform botOffWorld;
    public Transform topOffWorld;

    static WorldDefiners instance;

    // Set in Awake, so the getters can be used from any Start.
    void Awake()
    {
        instance = this;
    }

    public static float GetWaterLine()
    {
        return instance.waterLine.position.y;
    }

    public static float GetBotOffWorld()
    {
        return instance.botOffWorld.position.y;
    }

    public static float GetTopOffWorld()
    {
        return instance.topOffWorld.position.y;
    }
}
