/*
 * Drives a launched missile: it first drifts right while still parented to where it spawned, then
 * detaches, spawns a trail and keeps moving right while its height eases toward the mouse cursor
 * and its sprite tilts toward it. Update switches between the two phases with the active flag,
 * which only the run-up branch sets. Any trigger contact explodes it through DestroyFunc, and
 * passing the right screen edge removes it quietly through DestroyNoPart; both paths report to
 * myCannon before the object is destroyed.
 */
using UnityEngine;

/*  CLASS: MissileController
 *  DESC: Controls the missile. Makes sure it follows the mouse.
          Destroys it when it leaves the game screen.
 */
public class MissileController : MonoBehaviour
{
    Transform myTransform;

    float rightSide;

    public CannonSequence myCannon;

    public GameObject explosion;

    public GameObject trail;

    public Transform partPos;
    Quaternion partRot;

    public AudioClip sound;
    AudioSource audioSource;

    const float XSPEED = 2f;

    float yRef;

    bool active;

    float DAMP_TIME = 0.2f;

    float distanceBeforeSteering = 2f;

    Camera myCam;


    // Use this for initialization
    void Start ()
    {
        myCam = Camera.main;
        myTransform = transform;

        // Right viewport edge in world x plus one sprite width, so the missile is fully off screen
        // before removal; e.g. edge at 8 and sprite width 1 gives 9.
        rightSide = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, 0)).x + GetComponent<SpriteRenderer>().sprite.bounds.size.x;

        partRot = trail.transform.rotation;

        audioSource = GetComponent<AudioSource>();
        audioSource.Play();
        audioSource.volume = 0.6f;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if(active)
        {
            Quaternion lookRotation = Quaternion.LookRotation(myCam.ScreenToWorldPoint(Input.mousePosition) - myTransform.position, Vector3.up);
            // Only the look rotation's z component is kept, doubled, with w taken from identity,
            // so x and y rotation stay zero and the sprite tilts only about z.
            myTransform.rotation = new Quaternion(0, 0, lookRotation.z * 2, Quaternion.identity.w);

            if (myTransform.position.x >= rightSide)
            {
                DestroyNoPart();
            }

            float x = myTransform.position.x + GameController.SmoothUnscaledDeltaTime() * XSPEED;

            float y = myCam.ScreenToWorldPoint(Input.mousePosition).y;
            // yRef carries the damping velocity between frames, so it must stay a field; the ease
            // takes about DAMP_TIME 0.2 with a speed cap of 1000.
            y = Mathf.SmoothDamp(myTransform.position.y, y, ref yRef, DAMP_TIME, 1000, GameController.SmoothUnscaledDeltaTime());
            myTransform.position = new Vector3(x, y);
        }
        else
        {
            // Before steering, the missile drifts right for distanceBeforeSteering world units (2 at XSPEED 2,
            // about one second), still parented where it was spawned.
            if(distanceBeforeSteering > 0)
            {
                myTransform.position += new Vector3(GameController.SmoothUnscaledDeltaTime() * XSPEED, 0);
                distanceBeforeSteering -= GameController.SmoothUnscaledDeltaTime() * XSPEED;
            }
            else
            {
                // Runs once, because active becomes true and this branch is not entered again;
                // unparenting makes later movement independent of the spawn parent.
                Instantiate(trail, partPos.position, partRot, myTransform);
                active = true;
                myTransform.parent = null;
            }
        }
	}

    void OnTriggerEnter2D()
    {
        DestroyFunc();
    }

    public void DestroyNoPart()
    {
        // myCannon must be assigned before this point or the call throws a null reference.
        myCannon.MissileEnded();
        Destroy(gameObject);
    }

    void DestroyFunc()
    {
        AudioController.PlayOneShot(sound, 1.0f);

        Instantiate(explosion, myTransform.position, Quaternion.identity);

        DestroyNoPart();
    }
}
