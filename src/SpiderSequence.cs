/*
 * Snaps the spider to a local height of 3 at start. It then sets the animator's Fall flag once its
 * x is less than 8.5 units ahead of the penguin's, which also holds after the penguin passes.
 */
using UnityEngine;

public class SpiderSequence : MonoBehaviour
{
    private Transform penguin;
    private Animator animator;
    private Transform myTransform;


    private float ActivationDistance = 8.5f;

    // Use this for initialization
    void Start ()
    {
        myTransform = transform;
        myTransform.localPosition = new Vector2(myTransform.localPosition.x, 3f);

        penguin = FindObjectOfType<PenguinState>().transform;
        animator = GetComponent<Animator>();
    }
	
	// Update is called once per frame
	void Update ()
    {
	    if(myTransform.position.x - penguin.position.x < ActivationDistance)
        {
            animator.SetBool("Fall", true);
        }
	}
}
