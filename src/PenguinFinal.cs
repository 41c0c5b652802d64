/*
 * Runs the penguin's death and respawn. Initialize, called from PenguinActions.KillPenguin, hides
 * the body, disables the collider and spawns death particles. Reset then eases the penguin toward
 * a fixed respawn point in FixedUpdate while the level runs, until a block from
 * LevelCreator.ResetOnDeath has moved to or past the penguin's x. After a half-second pause,
 * Continue restores the body, collider, controls and state, with 1.5 seconds of invincibility.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PenguinFinal : MonoBehaviour {
    GameStages gameStages;
    PenguinActions actions;
    PenguinPhysics physics;
    LevelCreator levelCreator;
    LevelControl levelControl;
    PenguinState state;

    Transform myTransform;

    Vector3 vel = Vector3.zero;
    /// <summary>
    /// Respawn target: the x position at Start, y fixed at 2 and z at 0.
    /// </summary>
    Vector3 ResetPos;

    public GameObject DeathParticleEXPL;

    public GameObject Body;
    public GameObject DeathParticle;
    GameObject deathParticleInstance;
    GameObject deathExplosionInstance;

    bool move = false;
    GameObject block;

    void Start() {
        gameStages = FindObjectOfType<GameStages>();
        actions = GetComponent<PenguinActions>();
        levelCreator = FindObjectOfType<LevelCreator>();
        levelControl = FindObjectOfType<LevelControl>();
        state = GetComponent<PenguinState>();
        myTransform = transform;
        ResetPos = new Vector2(myTransform.position.x, 2);
        physics = GetComponent<PenguinPhysics>();
    }

    public void Initialize() {
        gameStages.EndGameDeathSequence();
        deathExplosionInstance = Instantiate(DeathParticleEXPL, myTransform.position, Quaternion.identity);
        Destroy(deathExplosionInstance, 0.5f);
        // Parented to the penguin so it moves along with it during the reset; Continue destroys
        // it.
        deathParticleInstance = Instantiate(DeathParticle, myTransform.position, Quaternion.identity, myTransform);
        Body.SetActive(false);
        GetComponent<BoxCollider2D>().enabled = false;
        physics.oxygen = 100f;
        physics.canSwim = false;
        physics.canJump = false;
        
    }

    void FixedUpdate() {
        if (move == true) {
            myTransform.position = Vector3.SmoothDamp(myTransform.position, ResetPos, ref vel, 1.5f);
        } 
    }

    public void Reset() {
        // The move flag makes repeat calls do nothing until Continue clears it.
        if (move) { return; }
        move = true;
        block = levelCreator.ResetOnDeath();
        levelControl.ChangeSpeed(1.5f, 1.5f);
        StartCoroutine("WaitOnReset");
    }

    IEnumerator WaitOnReset() {
        // Also ends at once if the block is null or destroyed.
        while (block != null && block.transform.position.x > myTransform.position.x) {
            yield return null;
        }
        levelControl.ChangeSpeed(0, 0);
        Invoke("Continue", 0.5f); 
    }

    void Continue() {
        levelControl.ChangeSpeed(1, 1);
        deathExplosionInstance = Instantiate(DeathParticleEXPL, myTransform.position, Quaternion.identity);
        Destroy(deathExplosionInstance, 0.5f);
        actions.LockPenguin(false);
        actions.FreezePenguin(false);
        state.Died(false);
        Body.SetActive(true);
        move = false;
        GetComponent<BoxCollider2D>().enabled = true;
        Destroy(deathParticleInstance);
        actions.SetInvinsible(1.5f);
    }
}
