using UnityEngine;

public class CaveController : MonoBehaviour
{

    public GameObject artifact;

    public Sprite[] sprites;

    public bool activateArtifact;

    /// <summary>
    /// Offsets from the cave's position for the artifact; the second x is used only for the sprite
    /// at index 1.
    /// </summary>
    const float yPos = 0.242f;
    const float xPos1 = 0.034f;
    const float xPos2 = 0.33f;

    private void Start()
    {
        // Sprites must not be empty, otherwise indexing throws.
        var spriteToSelect = Random.Range(0, sprites.Length);

        SpriteRenderer sprite = GetComponent<SpriteRenderer>();
        sprite.sprite = sprites[spriteToSelect];

        if (activateArtifact)
        {
            var transform = GetComponent<Transform>();
            var posToSpawn = new Vector2(transform.position.x + xPos1, transform.position.y + yPos);

            if (spriteToSelect == 1)
                posToSpawn = new Vector2(transform.position.x + xPos2, transform.position.y + yPos);

            // Parented to the cave so the artifact moves with it.
            Instantiate(artifact, posToSpawn, Quaternion.identity, transform);
        }
    }

}
