/*
 * Starts the throw animation once the Eskimo passes a point just right of the camera's view, with
 * the animator sped up by the level speed ratio. When canThrowNet becomes true, it spawns a single
 * net.
 */
using UnityEngine;

public class EskimoSequence : MonoBehaviour
{

    private LevelControl level;

    private Transform myTransform;

    private Animator animator;

    public GameObject net;
    public bool canThrowNet;
    private bool thrown;

    private float throwPosition;

    Vector3 netOffset = new Vector3(-0.27f, 3.22f, 0);

    void Start()
    {
        animator = GetComponent<Animator>();

        Camera camMain = Camera.main;
        myTransform = transform;
        level = FindObjectOfType<LevelControl>();


        float initialX = camMain.ViewportToWorldPoint(new Vector3(1, 0, 0)).x;
        // The throw point is the right screen edge plus half the sprite width plus (ratio − 1).
        // For example, a ratio of 1.5 moves it half a unit further right, so faster levels throw
        // earlier.
        throwPosition = new Vector3(initialX + GetComponent<SpriteRenderer>().sprite.bounds.extents.x + (level.GetLevelSpeedRatio() - 1), myTransform.position.y, myTransform.position.z).x;

        animator.speed = level.GetLevelSpeedRatio();
    }

    void Update()
    {
        if (myTransform.position.x < throwPosition && !animator.GetBool("Throw"))
        {
            animator.SetBool("Throw", true);
        }

        if (canThrowNet && !thrown)
        {
            ThrowNet();
        }

    }

    public void ThrowNet()
    {
        Instantiate(net, myTransform.position + netOffset, Quaternion.identity);
        // Setting thrown stops Update from spawning another net on later frames.
        thrown = true;
    }
}
