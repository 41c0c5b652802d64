/*
 * Central control point for the penguin's hazards and status: TripPenguin and KillPenguin feed
 * into PenguinState locking, Rigidbody2D constraints, animation, audio, camera shake, the bear and
 * level speed. A held power-up absorbs a trip. Otherwise the first trip stuns the penguin and
 * grants temporary invincibility, and a second trip before the count resets kills it. Timed
 * recovery runs through Invoke by method name, so ResetTrip, ResetTripCount and ResetInvinsible
 * must keep matching those strings. While follow mode is on, LateUpdate copies another transform's
 * height and tilt onto the penguin.
 */
using UnityEngine;

public class PenguinActions : MonoBehaviour {
    //Components
    PenguinState state;

    //Objects
    PenguinPhysics penguinPhysics;
    LevelControl levelControl;
    Rigidbody2D myBody;
    Transform myTransform;
    BearSequence bear;
    PenguinAudioController penguinAudio;
    FrozenOverlayController overlayController;
    PenguinAnimation penguinAnimation;

    //Follow
    bool FollowActive = false;
    Transform positionToFollow;
    Transform rotationToFollow;

    //Trip Control
    int tripCount = 0;
    bool Can_Trip = true;
    bool tripped = false;
    const int MAX_TRIPS_ALLOWED = 2;
    const float RESET_TRIP_COUNT_TIMER = 8f;

    //CAMERA SHAKES
    CameraScript myCamera;
    const float HALT_TIME = 0.5f;
    const float CAMERA_SHAKE = 1.5f;

    //POWERUP CONTROL
    bool Invinsible = false; //If player invinsible, no tripping
    /// <summary>
    /// Power-up object currently held; while set, a trip consumes it instead of tripping, and death
    /// destroys it.
    /// </summary>
    GameObject usingPowerUp;

    void Start() {
        overlayController = FindObjectOfType<FrozenOverlayController>();
        levelControl = FindObjectOfType<LevelControl>();
        state = GetComponent<PenguinState>();
        penguinPhysics = GetComponent<PenguinPhysics>();
        myCamera = FindObjectOfType<Camera>().GetComponent<CameraScript>();
        myBody = GetComponent<Rigidbody2D>();
        myTransform = transform;
        bear = FindObjectOfType<BearSequence>();
        penguinAudio = GetComponent<PenguinAudioController>();
        penguinAnimation = GetComponent<PenguinAnimation>();
    }

    private void LateUpdate() {
        // Running after the Update phase lets the copied height and tilt override movement made
        // earlier in the frame.
        if (FollowActive) {
            SetFollow();
        }
    }

    public void TripPenguin() {
        if (Can_Trip && !Invinsible) {
            // The held power-up takes the hit: its PowerUpOptions is enabled before DestroySelf,
            // and no trip is counted.
            if (usingPowerUp) {
                usingPowerUp.GetComponent<PowerUpOptions>().enabled = true;
                usingPowerUp.GetComponent<PowerUpOptions>().DestroySelf();
            } else {
                TripFunction();
            }
        }
    }

    public void KillPenguin() {
        // The DEAD check stops a second call from restarting the death sequence.
        if (!Invinsible && state.myState != PenguinState.State.DEAD) {
            if (usingPowerUp) {
                usingPowerUp.GetComponent<PowerUpOptions>().DestroySelf();
            }
            state.Died(true);
            LockPenguin(true);
            // FreezePenguin(true) also locks and fixes X and Y position, so the body holds still
            // while PenguinFinal runs the death sequence.
            FreezePenguin(true);
            GetComponent<PenguinFinal>().Initialize();
        }
        
    }

    public PenguinState.State GetState() {
        return state.myState;
    }

    public void LockPenguin(bool action) {
        state.SetLock(action);
    }
    
    public int GetOxygen() {
        return (int)penguinPhysics.oxygen;
    }

    public void OxygenOn(bool set) {
        penguinPhysics.oxygenOn = set;
    }

    public GameObject GetPowerupUse() {
        return usingPowerUp;
    }

    public void SetPowerupUse(GameObject set) {
        usingPowerUp = set;
    }

    public void FreezePenguin(bool action) {
        LockPenguin(action);
        if (action) {
            myBody.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY;
        } else {
            myBody.constraints = RigidbodyConstraints2D.FreezeRotation;
            myBody.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
        }
    }

    public void ActivateFollow(Transform pos, Transform rotation) {
        FollowActive = true;
        positionToFollow = pos;
        rotationToFollow = rotation;
        SetFollow();
    }

    public void DeactivateFollow() {
        FollowActive = false;
        transform.rotation = Quaternion.identity;
    }

    public void SetInvinsible(float time) {
        // Cancelling the pending reset makes the newest duration win: SetInvinsible(3.5) followed
        // 1 second later by SetInvinsible(1.5) ends invincibility at 2.5 seconds, not 3.5. A
        // negative time schedules no reset, leaving invincibility on until a later call schedules
        // one.
        if (IsInvoking("ResetInvinsible")) {
            CancelInvoke("ResetInvinsible");
        }
        if (time >= 0) {
            Invoke("ResetInvinsible", time);
        }
        Invinsible = true;
    }

    public bool GetLocked() {
        return state.GetLocked();
    }

    public Vector2 GetSize() {
        return GetComponent<BoxCollider2D>().size;
    }

    public bool GetTripped() {
        return tripped;
    }

    public void SetCanTrip(bool set) {
        Can_Trip = set;
    }

    public void SetSpecialAnimation(bool set, string anim) {
        penguinAnimation.SetSpecialAnim(set, anim);
    }

    void SetFollow() {
        // Unity's null check also catches destroyed targets, so following ends and rotation resets
        // once either target is gone.
        if (positionToFollow == null || rotationToFollow == null) {
            DeactivateFollow();
            return;
        }
        // Only Y is copied; X stays put, and z becomes 0 because the two-argument Vector3
        // constructor is used.
        myTransform.position = new Vector3(myTransform.position.x, positionToFollow.position.y);
        Vector3 rotVec = new Vector3(0, 0, rotationToFollow.eulerAngles.z);
        myTransform.rotation = Quaternion.Euler(rotVec);
    }

    void TripFunction() {
        myCamera.ShakeCamera(CAMERA_SHAKE);
        tripCount++;
        if (tripCount >= MAX_TRIPS_ALLOWED) {
            KillPenguin();
            tripCount = 0;
        } else {
            tripped = true;
            float time = 0.1875f;
            overlayController.SetFadeAnim(0.2f, 0.6f, time, 5, 9.5f);

            penguinAudio.PlayTrip();
            penguinAnimation.TripPenguin(true);
            if (state.myState != PenguinState.State.WATER) {
                // The bear is moved only when the penguin is not in the water.
                bear.MoveBear(1.4f, 0.7f);
            }
            // Timeline from a trip at t=0: ResetTrip unlocks at 1.5 s, invincibility ends at 3.5 s
            // and the count clears at 9.5 s, so a second trip between 3.5 and 9.5 s kills.
            Invoke("ResetTripCount", 9.5f);
            SetInvinsible(CAMERA_SHAKE + 2);
            // The lock set here is released by ResetTrip, which also passes speed 1 back to
            // ChangeSpeed after this call passes 0.
            LockPenguin(true);
            Invoke("ResetTrip", CAMERA_SHAKE);
            levelControl.ChangeSpeed(0f, HALT_TIME);
        }
    }

    void ResetTripCount() {
        penguinAnimation.ResetMad();
        tripCount = 0;
    }

    void ResetTrip() {
        tripped = false;
        penguinAnimation.TripPenguin(false);
        if (state.myState != PenguinState.State.WATER) {
            // The recovery jump is skipped in water.
            penguinPhysics.JumpSpecial(14f);
        }
        LockPenguin(false);
        levelControl.ChangeSpeed(1f, 0.5f);
    }

    void ResetInvinsible() {
        Invinsible = false;
    }
}
