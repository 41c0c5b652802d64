/*
 * Sets a sand decoration's sprite by category and index, and lets the player pop seaweed. SetType
 * picks from the seaweed, rock or special sprites. An index of RANDOM_ARTIFACT means a random
 * pick, and any other index is clamped into range. Rocks also enable ObstacleOptions. Rocks and
 * specials set noTrigger, so only seaweed disappears when the player touches it.
 */
using UnityEngine;

public class SandArtifactController : MonoBehaviour
{

    public enum ARTIFACT_TYPE { SEA_WEED, ROCKS, SPECIAL, RANDOM };
    /// <summary>
    /// A sentinel index of -1 that asks SetType for a random sprite.
    /// </summary>
    public static int RANDOM_ARTIFACT = -1;

    public Sprite[] Seaweeds;
    public Sprite[] Rocks;
    public Sprite[] Specials;
    public GameObject pop;

    private bool noTrigger;
    private SpriteRenderer myRenderer;

    public AudioClip sound;

    private void Awake()
    {
        // Awake runs during Instantiate, so the renderer is ready when the spawner calls SetType
        // right afterwards.
        myRenderer = GetComponent<SpriteRenderer>();
    }

    public void SetType(ARTIFACT_TYPE type, int artifact)
    {
        switch (type)
        {
            case ARTIFACT_TYPE.SEA_WEED:
                if (artifact == RANDOM_ARTIFACT)
                {
                    artifact = Random.Range(0, Seaweeds.Length);
                }
                // An index of 10 with 8 seaweeds becomes 7.
                artifact = Mathf.Clamp(artifact, 0, Seaweeds.Length - 1);
                myRenderer.sprite = Seaweeds[artifact];

                break;
            case ARTIFACT_TYPE.ROCKS:
                if (artifact == RANDOM_ARTIFACT)
                {
                    artifact = Random.Range(0, Rocks.Length);
                }
                artifact = Mathf.Clamp(artifact, 0, Rocks.Length - 1);
                myRenderer.sprite = Rocks[artifact];

                GetComponent<ObstacleOptions>().enabled = true;
                noTrigger = true;

                break;
            case ARTIFACT_TYPE.SPECIAL:
                if (artifact == RANDOM_ARTIFACT)
                {
                    artifact = Random.Range(0, Specials.Length);
                }
                artifact = Mathf.Clamp(artifact, 0, Specials.Length - 1);
                myRenderer.sprite = Specials[artifact];

                noTrigger = true;

                break;
            default:

                // The RANDOM category indexes Seaweeds directly, with no random pick or clamp.
                myRenderer.sprite = Seaweeds[artifact];
                break;

        }
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        // On a player touch the sound plays quietly, a pop effect appears 2 units above, and the
        // seaweed destroys itself.
        if (collision.tag == "Player" && !noTrigger)
        {
            AudioController.PlayOneShot(sound, 0.05f);
            Instantiate(this.pop, new Vector3(transform.position.x, transform.position.y + 2), Quaternion.identity);
            Destroy(this.gameObject);
        }
    }
}
