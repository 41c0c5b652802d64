/*
 * Sets the animator's Attack flag once the snake is less than three units ahead of the penguin,
 * and also at any point after the penguin has passed it.
 */
using UnityEngine;

public class SnakeSequence : MonoBehaviour
{
    private Transform penguin;
    private Transform myTransform;
    private Animator animator;
    private float ActivationDistance = 3;

    void Start()
    {
        myTransform = transform;
        penguin = FindObjectOfType<PenguinState>().transform;
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        if (myTransform.position.x - penguin.position.x < ActivationDistance)
        {
            animator.SetBool("Attack", true);
        }
    }
}
