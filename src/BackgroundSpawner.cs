/*
 * Keeps five background layers tiled to the right. Each frame, each layer checks whether its
 * newest tile (its LayerSpawned entry) has moved left of the spawn point's x. If it has, a random
 * prefab from that layer's array is placed one tile width to the right of that tile, linked to it
 * through MoveWithLevel.SetAlignment, and becomes the layer's newest tile. LayerSpawned must start
 * with one existing tile per layer, because each frame's check reads those transforms.
 */
using UnityEngine;

public class BackgroundSpawner : MonoBehaviour
{

    public GameObject SpawnPos;

    public GameObject[] Layer1;
    public GameObject[] Layer2;
    public GameObject[] Layer3;
    public GameObject[] Layer4;
    public GameObject[] Layer5;

    private float BackgroundWidth;
    /// <summary>
    /// Cached once in Start from the spawn point and reused as the placement height and the
    /// threshold passed to SpawnTerrain.
    /// </summary>
    private float ySpawn;

    private float xSpawn;

    private Transform spawnerTransform;

    /// <summary>
    /// Entries 0 to 4 belong to Layer1 to Layer5, and each entry is overwritten with the tile just
    /// spawned.
    /// </summary>
    public Transform[] LayerSpawned = new Transform[5];
   
	// Use this for initialization
	void Start () {

        spawnerTransform = SpawnPos.transform;
        ySpawn = spawnerTransform.position.y;
        xSpawn = spawnerTransform.position.x;
    }
	
	// Update is called once per frame
	void Update () {

        // The test uses the spawner's current x, read every frame.
        if(EnvironmentSpawner.CanSpawn(LayerSpawned[0], spawnerTransform.position.x))
        {
            GameObject toSpawn = Layer1[Random.Range(0, Layer1.Length)];
            BackgroundWidth = EnvironmentSpawner.GetWidth(Layer1[0].GetComponent<SpriteRenderer>().sprite);
            // The width comes from the previous tile's sprite, not the new prefab's. A previous
            // tile at x 10 that is 8 units wide puts the new one at x 18.
            BackgroundWidth = EnvironmentSpawner.GetWidth(LayerSpawned[0].GetComponent<SpriteRenderer>().sprite);
            GameObject newTile = EnvironmentSpawner.SpawnTerrain(LayerSpawned[0], toSpawn, xSpawn, ySpawn, BackgroundWidth, spawnerTransform);
            // This runs before LayerSpawned[0] is replaced, so SetAlignment receives the previous
            // tile.
            newTile.GetComponent<MoveWithLevel>().SetAlignment(LayerSpawned[0].gameObject, BackgroundWidth);
            LayerSpawned[0] = newTile.transform;
        }
        // The same check, spawn, align and replace steps repeat for each remaining layer with its
        // own array and slot.
        if (EnvironmentSpawner.CanSpawn(LayerSpawned[1], spawnerTransform.position.x))
        {
            GameObject toSpawn = Layer2[Random.Range(0, Layer2.Length)];
            BackgroundWidth = EnvironmentSpawner.GetWidth(LayerSpawned[1].GetComponent<SpriteRenderer>().sprite);
            GameObject newTile = EnvironmentSpawner.SpawnTerrain(LayerSpawned[1], toSpawn, xSpawn, ySpawn, BackgroundWidth, spawnerTransform);
            newTile.GetComponent<MoveWithLevel>().SetAlignment(LayerSpawned[1].gameObject, BackgroundWidth);
            LayerSpawned[1] = newTile.transform;
        }
        if (EnvironmentSpawner.CanSpawn(LayerSpawned[2], spawnerTransform.position.x))
        {
            GameObject toSpawn = Layer3[Random.Range(0, Layer3.Length)];
            BackgroundWidth = EnvironmentSpawner.GetWidth(LayerSpawned[2].GetComponent<SpriteRenderer>().sprite);
            GameObject newTile = EnvironmentSpawner.SpawnTerrain(LayerSpawned[2], toSpawn, xSpawn, ySpawn, BackgroundWidth, spawnerTransform);
            newTile.GetComponent<MoveWithLevel>().SetAlignment(LayerSpawned[2].gameObject, BackgroundWidth);
            LayerSpawned[2] = newTile.transform;
        }
        if (EnvironmentSpawner.CanSpawn(LayerSpawned[3], spawnerTransform.position.x))
        {
            GameObject toSpawn = Layer4[Random.Range(0, Layer4.Length)];
            BackgroundWidth = EnvironmentSpawner.GetWidth(LayerSpawned[3].GetComponent<SpriteRenderer>().sprite);
            GameObject newTile = EnvironmentSpawner.SpawnTerrain(LayerSpawned[3], toSpawn, xSpawn, ySpawn, BackgroundWidth, spawnerTransform);
            newTile.GetComponent<MoveWithLevel>().SetAlignment(LayerSpawned[3].gameObject, BackgroundWidth);
            LayerSpawned[3] = newTile.transform;
        }

        // The fifth layer uses slot 4 and Layer5.
        if (EnvironmentSpawner.CanSpawn(LayerSpawned[4], spawnerTransform.position.x))
        {
            GameObject toSpawn = Layer5[Random.Range(0, Layer5.Length)];
            BackgroundWidth = EnvironmentSpawner.GetWidth(LayerSpawned[4].GetComponent<SpriteRenderer>().sprite);
            GameObject newTile = EnvironmentSpawner.SpawnTerrain(LayerSpawned[4], toSpawn, xSpawn, ySpawn, BackgroundWidth, spawnerTransform);
            newTile.GetComponent<MoveWithLevel>().SetAlignment(LayerSpawned[4].gameObject, BackgroundWidth);
            LayerSpawned[4] = newTile.transform;
        }

    }
}
