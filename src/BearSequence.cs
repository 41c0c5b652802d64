/*
 * Slides the bear in from just off the left edge of the main camera's view and then back out
 * again, each time MoveBear is called. Awake fixes both end points from the orthographic camera
 * and the sprite width. FixedUpdate runs a two-flag sequence: moveIn until the bear is near the
 * final point, then moveOut until it is near the start. While either phase runs, a floor check
 * ahead of the bear can cut the approach short and force a quick retreat.
 */
using UnityEngine;

public class BearSequence : MonoBehaviour
{
    public AudioClip growl;

    private Vector3 initialPosition;
    private Vector3 finalPosition;
    private Transform myTransform;
    private bool moveIn;
    private bool moveOut;
    private float timeToMoveIn;
    private float timeToMoveBack;
    private Animator animator;

    private float targetScreenFraction = 0.1f;

    Vector3 moveInVelocity = Vector3.zero;
    Vector3 moveOutVelocity = Vector3.zero;

    void Awake()
    {
        Camera mCam = Camera.main;
        float leftX = mCam.ViewportToWorldPoint(new Vector3(0, 0, 0)).x;
        // Visible world width of an orthographic camera; for example, size 5 and aspect 16/9 give
        // about 17.78 units.
        float width = mCam.orthographicSize * 2.0f * mCam.aspect;

        myTransform = transform;
        // The start point is a full sprite width left of the screen edge, so the bear begins fully
        // hidden.
        initialPosition = new Vector3(leftX - GetComponent<SpriteRenderer>().sprite.bounds.size.x, myTransform.position.y, myTransform.position.z);
        // Stops 10% of the screen width in from the left edge, about 1.78 units in the example
        // above.
        finalPosition = new Vector3(leftX + (width * targetScreenFraction), myTransform.position.y, myTransform.position.z);
        myTransform.position = initialPosition;
    }

    void FixedUpdate()
    {
        if(moveIn)
        {
            myTransform.position = Vector3.SmoothDamp(myTransform.position, finalPosition, ref moveInVelocity, timeToMoveIn);

            // SmoothDamp only approaches its target slowly, so the phase ends within 0.1 units of
            // it rather than waiting for an exact match.
            if(myTransform.position.x > finalPosition.x - 0.1f)
            {
                moveIn = false;
                moveOut = true;
            }
        }else if(moveOut)
        {
            myTransform.position = Vector3.SmoothDamp(myTransform.position, initialPosition, ref moveOutVelocity, timeToMoveBack);
            if (myTransform.position.x < initialPosition.x + 0.1f)
            {
                moveOut = false;
            }
        }

        if(moveIn || moveOut)
        {
            // Casts straight down from y 0 to y -4, three units ahead of the bear, against the
            // Floor layer only. If no floor is found, the bear stops advancing and retreats in 0.4
            // seconds, which replaces the value MoveBear stored.
            if(Physics2D.Linecast(new Vector3(myTransform.position.x + 3f, 0), new Vector3(myTransform.position.x + 3f, -4f), 1 << LayerMask.NameToLayer("Floor")))
            {
            }else
            {
                moveIn = false;
                timeToMoveBack = 0.4f;
                moveOut = true;
            }
        }
    }

    public void MoveBear(float timeToMoveIn, float timeToMoveBack)
    {
        // Calls made while a run is in progress are ignored, so neither the growl nor the timings
        // restart mid-move.
        if (moveIn || moveOut)
            return;
        moveIn = true;
        AudioController.PlayOneShot(growl, 0.2f);
        this.timeToMoveIn = timeToMoveIn;
        this.timeToMoveBack = timeToMoveBack;
    }

}
