/*
 * Walks the penguin onto the screen before play starts. Once StartPenguin loads skins, Update
 * moves it right at movementSpeed until it reaches a point a quarter of the camera width from the
 * left edge. Both StartGame and MoveBear then fire StartGameTime seconds later, and StartGame
 * unlocks the penguin and disables this component.
 */
using UnityEngine;

public class PenguinInitial : MonoBehaviour {

    float InitialXPos;
    Transform myTransform;
    bool reachedStart;
    bool canStart=false;

    float XPositionPercent = 0.25f;
    float StartGameTime = 2;
    float movementSpeed = 5;

    void Start() {
        Camera cam = Camera.main;
        float screenLeftX = cam.ViewportToWorldPoint(new Vector3(0.0f,0, 0)).x;
        float widthDist = cam.orthographicSize * 2.0f * cam.aspect;
        // Example: orthographicSize 5 and aspect 16/9 give a width of about 17.78; with the left
        // edge at -8.89 the target is -8.89 + 4.44 = -4.44.
        InitialXPos = screenLeftX + (widthDist * XPositionPercent);
        myTransform = transform;
    }

    // Update is called once per frame
    void Update() {
        if (canStart) {
            MovePenguin();
        }
    }

    public void StartPenguin() {
        GetComponent<SkinController>().LoadAllSkins();
        canStart = true;
    }

    void MovePenguin() {
        Vector3 pos = new Vector3(InitialXPos, myTransform.position.y, myTransform.position.z);
        // Snaps to the target when the next step would pass it, avoiding overshoot; reachedStart keeps
        // this branch from running twice.
        if ((myTransform.position.x + movementSpeed * Time.deltaTime) > pos.x && !reachedStart) {
            reachedStart = true;
            myTransform.position = pos;
            Invoke("StartGame", StartGameTime);
            GetComponent<PenguinPhysics>().SetInitialX(InitialXPos);
            GetComponent<PenguinAnimation>().SetTired(true);
            Invoke("MoveBear", StartGameTime);
        } else if (!reachedStart) {
            // Moves right only; a penguin that starts right of the target snaps back to it on the
            // first check.
            myTransform.position += new Vector3(movementSpeed * Time.deltaTime, 0);
        }

    }
    void MoveBear() {
        GetComponent<PenguinAnimation>().SetTired(false);
        // Clears the tired pose and jumps; the bear is given half of StartGameTime for both
        // arguments.
        GetComponent<PenguinPhysics>().JumpSpecial(15f);
        FindObjectOfType<BearSequence>().MoveBear(StartGameTime * .5f, StartGameTime * .5f);
    }

    void StartGame() {
        FindObjectOfType<GameStages>().StartGame(1);
        GetComponent<PenguinActions>().LockPenguin(false);
        GetComponent<PenguinActions>().FreezePenguin(false);
        this.enabled = false;
    }
}
