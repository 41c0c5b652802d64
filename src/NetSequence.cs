/*
 * Throws the net left and up or down at a speed set by the level's speed values, then stops it and
 * locks its height when it hits the floor.
 */
using UnityEngine;

public class NetSequence : MonoBehaviour
{
    private Rigidbody2D myBody;

    private LevelControl level;

    void Start()
    {
        myBody = GetComponent<Rigidbody2D>();
        level = FindObjectOfType<LevelControl>();

        // For example, a regular speed of 10 and a ratio of 1 give (-12.5, 1).
        myBody.velocity = new Vector2(-(level.regularSpeed + 3.5f - level.GetLevelSpeedRatio()), 2f - Mathf.Pow(level.GetLevelSpeedRatio(), 2));
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Floor")
        {
            myBody.constraints = RigidbodyConstraints2D.FreezePositionY;
            myBody.velocity = Vector2.zero;
        }
    }
}
