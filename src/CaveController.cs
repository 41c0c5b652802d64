/*
 * On Start gives the cave a random sprite. If activateArtifact is set, it also spawns the artifact
 * prefab as a child at a fixed offset above and to the right of the cave.
 */
using UnityEngine;

public class CaveController : MonoBehaviour
{

    public GameObject artifact;

    public Sprite[] sprites;

    public bool activateArtifact;

    const float ARTIFACT_Y_OFFSET = 0.242f;
    const float ARTIFACT_X_OFFSET = 0.034f;
    const float ARTIFACT_X_OFFSET_SPRITE1 = 0.33f;

    private void Start()
    {
        var spriteToSelect = Random.Range(0, sprites.Length);

        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.sprite = sprites[spriteToSelect];

        if (activateArtifact)
        {
            var posToSpawn = new Vector2(transform.position.x + ARTIFACT_X_OFFSET, transform.position.y + ARTIFACT_Y_OFFSET);

            // Sprite index 1 needs a wider x offset: a cave at x 0 puts the artifact at 0.33
            // instead of 0.034.
            if (spriteToSelect == 1)
                posToSpawn = new Vector2(transform.position.x + ARTIFACT_X_OFFSET_SPRITE1, transform.position.y + ARTIFACT_Y_OFFSET);

            Instantiate(artifact, posToSpawn, Quaternion.identity, transform);
        }
    }

}
