/*
 * Static helpers for laying sprite tiles in a row. Each new tile goes one width to the right of a
 * given x and keeps the prefab's z. InitialSpawn lays a starting row whose last tile sits at
 * initialX. CanSpawn and SpawnTerrain add the next tile once the previous one has moved left of a
 * threshold.
 */
using UnityEngine;

public class EnvironmentSpawner : MonoBehaviour {

    public static GameObject InitialSpawn(int amountToSpawn, GameObject toSpawn, float width, float initialX, float yPos, Transform parentTransform)
    {
        GameObject toReturn = null;
        for (int i = 0; i < amountToSpawn; i++)
        {
            // With 3 tiles, width 2 and initialX 10, the tiles land at 6, 8 and 10, and the one at
            // 10 is returned. With a count of 0 or less, null is returned.
            toReturn = SpawnObject(initialX - (width * (amountToSpawn - i)), yPos, toSpawn, width, parentTransform);

            //spawn them in the backwards fashion
        }

        return toReturn;
    }

    public static GameObject SpawnTerrain(Transform previousObject, GameObject toSpawn, float positionToPass, float yPos, float width, Transform parentTransform)
    {
        if (previousObject.position.x < positionToPass)
        {
            return SpawnObject(previousObject.position.x, yPos, toSpawn, width, parentTransform);
        }
        // Callers get null when the previous tile has not passed the threshold yet.
        return null;
    }

    public static bool CanSpawn(Transform previousObject, float positionToPass)
    {
        if (previousObject.position.x < positionToPass)
        {
            return true;
        }
        return false;
    }

    public static float GetWidth(Sprite sprite)
    {
        // Sprite.border.z is the right border in pixels. At 100 pixels per unit, a 4-unit sprite
        // with a 50-pixel right border gives a width of 3.5.
        var borderWidth = sprite.border.z / sprite.pixelsPerUnit;
        return sprite.bounds.size.x - borderWidth;
    }


    private static GameObject SpawnObject(float lastX, float yPos, GameObject toSpawn, float width, Transform parentTransform)
    {
        Vector3 vectorToSpawn = new Vector3(lastX + width, yPos, toSpawn.transform.position.z);
        return Instantiate(toSpawn, vectorToSpawn, Quaternion.identity, parentTransform); 
    }

}
