/*
 * Translates PenguinState into Animator bool parameters every frame and steers the penguin's tilt
 * while swimming. Priority runs special animation, then trip, then tired, then the movement state;
 * the first three are set from outside through SetSpecialAnim, TripPenguin and SetTired. A trip
 * also swaps in the mad override controller, which stays until ResetMad. Update picks animations
 * and rotation, while LateUpdate records the state for the next frame's water-exit check and
 * bounds the swimming tilt.
 */
using UnityEngine;

public class PenguinAnimation : MonoBehaviour {
    // Other Scripts
    PenguinState penguinState;

    public GameObject animatorObject;
    Animator animator;
    Transform myTransform;
    public static string ANIM_GLIDE = "ANIM_Glide";
    public static string ANIM_SUBMARINE = "ANIM_Submarine";
    /// <summary>
    /// Set in LateUpdate, so during Update it holds the previous frame's state.
    /// </summary>
    PenguinState.State lastState;

    //Animation Names
    const string ANIM_JUMP = "Jump";
    const string ANIM_RUN = "Run";
    const string ANIM_SLIDE = "Slide";
    const string ANIM_FALL = "Fall";
    const string ANIM_SWIM = "Swim";
    const string ANIM_TRIP = "Trip";
    const string ANIM_TIRED = "Tired";
    const string ANIM_DIVE = "Dive";

    //Animation Triggers
    bool tripped = false;

    //Animation Setups
    bool tired = false;
    bool specialAnim = false;
    public AnimatorOverrideController MadAnimator;
    public AnimatorOverrideController RegularAnimator;

    //Camera Controll
    Camera myCam;
    float refRot;

    void Start() {
        myCam = Camera.main;
        penguinState = GetComponentInParent<PenguinState>();
        animator = animatorObject.GetComponent<Animator>();
        myTransform = transform;
    }

    void Update() {
        StateChanger();
    }

    private void LateUpdate() {
        lastState = penguinState.myState;

        if (penguinState.myState == PenguinState.State.WATER) {
            // Works on the quaternion's raw z component, not an angle. For example, z 0.1 gives
            // 18, stays inside [-50, 40], and is written back as 18/180*1.8 = 0.18. Any z above
            // about 0.222 is clamped to 40 and becomes 0.4, and any below about -0.278 becomes
            // -0.5.
            float newRot = Mathf.Clamp((myTransform.rotation.z * 180), -50, 40);
            myTransform.rotation = new Quaternion(0, 0, (newRot / 180.0f) * 1.8f, Quaternion.identity.w);
        }
    }

    void StateChanger() {
        // An early return here also skips the water-exit rotation reset at the end of this method.
        if (NoContinue()) { return; }
        if (penguinState.myState == PenguinState.State.JUMP) {
            ActivateAnim(ANIM_JUMP);
        }
        if (penguinState.myState == PenguinState.State.GROUND) {
            ActivateAnim(ANIM_RUN);
        }
        if (penguinState.myState == PenguinState.State.SLIDE) {
            ActivateAnim(ANIM_SLIDE);
        }
        if (penguinState.myState == PenguinState.State.FALLING) {
            if (CanDive()) {
               ActivateAnim(ANIM_DIVE);
            } else {
               ActivateAnim(ANIM_FALL);
            }   
        }
        if (penguinState.myState == PenguinState.State.WATER) {
            // When timeScale is 0 the tilt is left alone, though the swim bool is still set.
            if (Time.timeScale > 0) {
                if (!Input.GetMouseButton(0) && !Input.GetMouseButton(1)) {
                    // With no mouse button held, the z component is eased toward 0, with refRot
                    // carrying the damping velocity between frames.
                    Quaternion changeRot = Quaternion.Euler(0, 0, Mathf.SmoothDamp(myTransform.rotation.z, 0, ref refRot, 1.0f));
                    myTransform.rotation = new Quaternion(0, 0, changeRot.z, Quaternion.identity.w);
                } else {
                    // A held button turns the penguin toward the cursor's world position; only the
                    // z component of the look rotation is kept, with w taken from the identity.
                    Quaternion lookRot = Quaternion.LookRotation(myCam.ScreenToWorldPoint(Input.mousePosition) - myTransform.position, Vector3.up);
                    myTransform.rotation = new Quaternion(0, 0, lookRot.z, Quaternion.identity.w);
                }

            }
            ActivateAnim(ANIM_SWIM);
        }

        if (lastState == PenguinState.State.WATER && penguinState.myState != PenguinState.State.WATER) {
            myTransform.rotation = new Quaternion(0, 0, 0, Quaternion.identity.w);
        }
    }

    bool CanDive() {
        // True when no Floor-layer collider lies on the vertical segment between the penguin and
        // the water line at its x, which selects the dive animation over the fall animation.
        return !Physics2D.Linecast(myTransform.position, new Vector3(myTransform.position.x, WorldDefiners.GetWaterLine()), 1 << LayerMask.NameToLayer("Floor"));
    }

    bool NoContinue() {
        if (specialAnim) { return true; }
        if (tripped) {
            ActivateAnim(ANIM_TRIP);
            return true;
        }
        if (tired) {
            ActivateAnim(ANIM_TIRED);
            return true;
        }
        return false;
    }
    
    void ActivateAnim(string anim) {
        // Exactly one bool, the one named by anim, ends up true; a name matching none, such as
        // "NULL", clears them all.
        animator.SetBool(ANIM_JUMP, ANIM_JUMP == anim);
        animator.SetBool(ANIM_SWIM, ANIM_SWIM == anim);
        animator.SetBool(ANIM_FALL, ANIM_FALL == anim);
        animator.SetBool(ANIM_SLIDE, ANIM_SLIDE == anim);
        animator.SetBool(ANIM_RUN, ANIM_RUN == anim);
        animator.SetBool(ANIM_TRIP, ANIM_TRIP == anim);
        animator.SetBool(ANIM_TIRED, ANIM_TIRED == anim);
        animator.SetBool(ANIM_DIVE, ANIM_DIVE == anim);
    }

    public void SetSpecialAnim(bool set, string animation) {
        specialAnim = set;
        // All state bools are cleared before the named state is played directly; while specialAnim
        // is true, NoContinue stops StateChanger from setting them again.
        ActivateAnim("NULL");
        if (set) {
            animator.Play(animation);
        }
    }

    public void SetTired(bool set) {
        tired = set;
    }

    public void ResetMad() {
        animator.runtimeAnimatorController = RegularAnimator;
    }

    public void TripPenguin(bool set) {
        tripped = set;
        // The mad controller is applied whether set is true or false; only ResetMad swaps the
        // regular one back.
        animator.runtimeAnimatorController = MadAnimator;
    }
}
