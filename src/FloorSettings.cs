/*
 * Holds the spawn tuning for one floor type and chooses the floor's top and bottom sprites. Start
 * draws one random index and uses it for both halves. The middle arrays are used when EndingSide
 * is NONE, and the left or right end arrays otherwise. The chosen top sprite becomes activeSprite,
 * which other components use for sizing. SetAlignment forwards alignment to MoveWithLevel and
 * stores the floor as leftMostFloor, which BreakableSequence reads to find its neighbour.
 */
using UnityEngine;

public class FloorSettings : MonoBehaviour
{
    public enum Side
    {
        NONE,
        LEFT,
        RIGHT
    }

    [Header("Floor Info For Spawn")]
    public FloorInformation.FType type;
    public float probability;
    public float maxProbability;
    public float probabilityIncrease;
    public float probabilityIncreaseBlocks;
    public FloorInformation.FConstants canSpawn;
    public float canSpawnDistance;

    [Header("Sprite Information")]
    public Sprite[] MiddleTop;
    public Sprite[] MiddleBottom;
    public Sprite[] EndTopLeft;
    public Sprite[] EndBottomLeft;
    public Sprite[] EndTopRight;
    public Sprite[] EndBottomRight;
    public GameObject myTop;
    public GameObject myBottom;
    public Side EndingSide;

    public Sprite activeSprite;
    public GameObject leftMostFloor;

    private void Start()
    {
        if (EndingSide != Side.NONE)
        {
            ChangeSpriteToEnd();
        }
        else
        {
            // One index serves both arrays so each top sprite is paired with its matching bottom.
            // MiddleBottom therefore needs at least as many entries as MiddleTop.
            int rand = Random.Range(0, MiddleTop.Length);
            activeSprite = MiddleTop[rand];
            myTop.GetComponent<SpriteRenderer>().sprite = MiddleTop[rand];
            myBottom.GetComponent<SpriteRenderer>().sprite = MiddleBottom[rand];
        }
    }

    void ChangeSpriteToEnd()
    {
        // The index is drawn from EndTopLeft's length but also indexes the three other end arrays,
        // so those must be at least as long.
        int rand = Random.Range(0, EndTopLeft.Length);
        if (EndingSide == Side.LEFT)
        {
            myTop.GetComponent<SpriteRenderer>().sprite = EndTopLeft[rand];
            myBottom.GetComponent<SpriteRenderer>().sprite = EndBottomLeft[rand];
            activeSprite = EndTopLeft[rand];
        }
        else
        {
            // Reached for any side other than LEFT, since Start only calls this when the side is
            // not NONE.
            myTop.GetComponent<SpriteRenderer>().sprite = EndTopRight[rand];
            myBottom.GetComponent<SpriteRenderer>().sprite = EndBottomRight[rand];
            activeSprite = EndTopRight[rand];
        }
    }

    public Sprite GetActiveSprite()
    {
        return activeSprite;
    }

    public void SetAlignment(GameObject floor, float width)
    {
        GetComponent<MoveWithLevel>().SetAlignment(floor, width);
        leftMostFloor = floor;
    }

    public GameObject GetLeftMostFloor()
    {
        return leftMostFloor;
    }
}
