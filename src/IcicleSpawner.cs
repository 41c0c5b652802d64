/*
 * Places a row of icicles under this floor sprite. They sit at 90% of the sprite height below the
 * floor's position, and each one after the first is 1.3 icicle widths to the right. Middle floors
 * get two, starting one icicle width in. End floors get one, at 75% of the width for LEFT and 35%
 * for RIGHT.
 */
using UnityEngine;

public class IcicleSpawner : MonoBehaviour
{

    public GameObject Icicles;

    private float IcicleWidth;
    private float ySpawn;
    private float xSpawn;

    private int maxSpawn = 2;

    private void Start()
    {
        Sprite mySprite = GetComponent<SpriteRenderer>().sprite;
        IcicleWidth = Icicles.GetComponent<SpriteRenderer>().sprite.bounds.size.x;
        ySpawn = transform.position.y - (mySprite.bounds.size.y * 0.9f);
        xSpawn = transform.position.x + IcicleWidth;

        if(GetComponentInParent<FloorSettings>().EndingSide == FloorSettings.Side.LEFT)
        {
            xSpawn = transform.position.x + (mySprite.bounds.size.x * 0.75f);
            maxSpawn = 1;
        }

        if (GetComponentInParent<FloorSettings>().EndingSide == FloorSettings.Side.RIGHT)
        {
            xSpawn = transform.position.x + (mySprite.bounds.size.x * 0.35f);
            maxSpawn = 1;
        }

        Spawn();
    }

    private void Spawn()
    {
        for(int i = 0; i < maxSpawn; i++)
        {
            // Parenting to the floor keeps the icicles attached to it as it moves.
            Instantiate(Icicles, new Vector3(xSpawn, ySpawn), Icicles.transform.rotation, transform);
            xSpawn += IcicleWidth * 1.3f;
        }
    }
}
