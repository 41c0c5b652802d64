/*
 * Sets up one icicle. A coin flip chooses a static or a falling-style sprite. A falling-style
 * icicle gets a 1 in 20 chance to actually fall, never while distance is under 10. The sprite is
 * also flipped on about half of spawns. Once allowed to fall, it drops only while its x is at or
 * left of a screen point picked between 65% and 95% of viewport width. Its speed is a random 6 to
 * 9 units per second, redrawn each frame and scaled by the level speed ratio.
 */
using UnityEngine;

public class IcicleSettings : MonoBehaviour
{
    public Sprite[] fallSprites;
    public Sprite[] staticSprites;
    private const int STATIC = 0;
    private const int NON_STATIC = 1;
    private Transform myTransform;
    private LevelControl levelControl;
    public bool canFall;
    private float minSpeed = -6f, maxSpeed = -9f;
    private float minXSpawn = 0.65f, maxXSpawn = 0.95f, xFallActivate;

    private float minFallDistance = 10f;

    private void Start()
    {
        myTransform = transform;

        // Rounding Random.value yields 0 or 1, chosen about evenly.
        int staticICheck = (int)Mathf.Round(Random.value);
        levelControl = FindObjectOfType<LevelControl>();

        // This static-sprite index is replaced by a fall-sprite index on the falling branch.
        int randSprite = Random.Range(0, staticSprites.Length);

        if (staticICheck == NON_STATIC)
        {
            // generate if should or not
            xFallActivate = Camera.main.ViewportToWorldPoint(new Vector3(Random.Range(minXSpawn, maxXSpawn),0)).x;
            // The integer range gives 0 to 19 and only 0 passes, a 5% chance.
            int fallRoll = Random.Range(0, 20);
            if (fallRoll < 1)
            {
                canFall = true;
            }

            // check if game just started
            if(LevelControl.GetDistance() < minFallDistance)
            {
                canFall = false;
            }

            randSprite = Random.Range(0, fallSprites.Length);
            GetComponent<SpriteRenderer>().sprite = fallSprites[randSprite];
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = staticSprites[randSprite];
        }

        int flipCheck = (int)Mathf.Round(Random.value);
        if (flipCheck == 1)
        {
            GetComponent<SpriteRenderer>().flipX = true;
        }
    }

    private void Update()
    {
        MoveDown();
    }

    private void MoveDown()
    {
        if(!canFall)
        {
            return;
        }

        if(transform.position.x > xFallActivate)
        {
            return;
        }

        float ratio = levelControl.GetLevelSpeedRatio();

        // Speeds are negative, so the icicle moves downward.
        myTransform.position += new Vector3(0, Random.Range(minSpeed, maxSpeed) * ratio * Time.deltaTime);
    }
}
