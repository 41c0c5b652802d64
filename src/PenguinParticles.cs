/*
 * Spawns particle prefabs around the penguin from its state: a splash on entering water, repeating
 * bubbles while swimming, a snow trail while sliding on the ground and a puff on landing. A single
 * Invoke slot drives all timed spawns, holding one prefab and offset at a time, and locking the
 * penguin cancels it. myLastState is saved in LateUpdate, so Update compares against the previous
 * frame.
 */
using UnityEngine;

public class PenguinParticles : MonoBehaviour {

    GameObject particle;

    public GameObject snowTrail;
    public GameObject snowJump;
    public GameObject BubbleSplash;
    public GameObject SingleBubble;

    PenguinState.State myLastState;

    PenguinState penguinState;
    Transform myTransform;

    float ySpawn;
    float xSpawn;
    float leftBox;
    float rightBox;
    float topBox;
    float bottomBox;

    bool grounded;

    const float NO_REPEAT = 0;

    void Start() {
        rightBox = GetComponent<BoxCollider2D>().bounds.extents.x;
        leftBox = -rightBox;
        topBox = GetComponent<BoxCollider2D>().bounds.extents.y;
        // Offsets come from the collider's world-space extents, read once. With extents of 0.4 by
        // 0.5, leftBox is -0.4 and bottomBox is -0.5 + 0.2 = -0.3, so snow effects appear 0.2 left
        // of centre and 0.3 below it.
        bottomBox = (-topBox) + (topBox * 0.4f );
        myTransform = transform;
        penguinState = GetComponent<PenguinState>();
    }

    void Update() {
        if (penguinState.GetLocked() == false) {
            WaterParticles();
            GroundParticles();
        } else {
            StopParticle(null);
        }
    }

    void LateUpdate() {
        myLastState = penguinState.myState;
    }

    void WaterParticles() {
        if (myLastState != PenguinState.State.WATER && penguinState.myState == PenguinState.State.WATER) {
            GenerateParticle(BubbleSplash, 0, 0, NO_REPEAT, 0.01f);
        }
        if (penguinState.myState == PenguinState.State.WATER) {
            GenerateParticle(SingleBubble, 0, 0, 1f, 1f);
        } else {
            StopParticle(SingleBubble);
        }
    }

    void GroundParticles() {
        if (penguinState.myState == PenguinState.State.SLIDE && penguinState.grounded == true) {
            GenerateParticle(snowTrail, bottomBox, leftBox / 2, 0.1f, 0.01f);
        } else { StopParticle(snowTrail); }

        if (!penguinState.grounded) {
            grounded = false;
        } else {
            // The local grounded flag makes the landing puff fire once per touchdown.
            if (!grounded) {
                GenerateParticle(snowJump, bottomBox, leftBox / 2, NO_REPEAT, NO_REPEAT);
                grounded = true;
            }
        }
    }
    void StopParticle(GameObject part) {
        // A specific prefab cancels only if it is the one currently spawning; null cancels
        // whatever is active.
        if (part != null && particle != part) {
            return;
        }
        if (IsInvoking("SpawnParticle")) {
            CancelInvoke("SpawnParticle");
        }
    }

    void GenerateParticle(GameObject part, float yPos, float xPos, float repeatTime, float startTime) {
        // While a spawn is scheduled, every other request is ignored, so the first timed effect
        // keeps the slot until stopped. A NO_REPEAT request spawns at once without scheduling, so
        // it never holds the slot.
        if (!IsInvoking("SpawnParticle")) {
            particle = part;
            ySpawn = yPos;
            xSpawn = xPos;
            // A repeat time of about zero spawns once immediately and ignores startTime.
            if (!Mathf.Approximately(repeatTime, NO_REPEAT)) {
                InvokeRepeating("SpawnParticle", startTime, repeatTime);
            } else {
                SpawnParticle();
            }
        }
    }

    void SpawnParticle() {
        Vector3 particlePos = new Vector3(myTransform.position.x + xSpawn, myTransform.position.y + ySpawn);
        Instantiate(particle, particlePos, particle.transform.rotation);
    }
}
