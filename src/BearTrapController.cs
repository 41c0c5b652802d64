/*
 * Sets the trap's Attack animation once the penguin comes within three units, and plays the trap
 * sound once when playSound is set. PlayBearTrap clears playSound and marks the sound as played.
 */
using UnityEngine;

public class BearTrapController : MonoBehaviour
{
    private Transform penguin;
    private Transform myTransform;
    private Animator animator;

    public AudioClip bearTrap;
    private float ActivationDistance = 3;
    public bool playSound;
    
    public bool played;

    void Start()
    {
        myTransform = transform;
        penguin = FindObjectOfType<PenguinState>().transform;
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        // This is a signed difference, so the check also passes after the penguin has moved past
        // the trap.
        if (myTransform.position.x - penguin.position.x < ActivationDistance)
        {
            animator.SetBool("Attack", true);
        }

        if (playSound && !played)
        {
            PlayBearTrap();
        }
    }

    public void PlayBearTrap()
    {
        playSound = false;
        played = true;
        AudioController.PlayOneShot(bearTrap);
    }
}
