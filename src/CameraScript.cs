using UnityEngine;

/// <summary>
/// Follows the player vertically, clamps to the world bounds and can shake.
/// </summary>
public class CameraScript : MonoBehaviour
{

    private Camera myCamera;
    private Transform myTransform;

    public Transform penguinTransform;
    private float yMin;
    private float yMax;
    private float initialX;

    private Vector3 velocity = Vector3.zero;
    private float velTime = 0.1f;

    public Color nightTime = new Color(0.0901960784313725F, 0.00784313725490196F, 0.345098039215686F, 1);
    public Color morning = new Color(0, 0.752941176470588F, 1, 1);

    private const float cameraLeeWay = 0.1f;

    bool shakeAct;

    Vector3 originalPos;
    float initialShakeDuration = 1.5f;
    float shakeDuration = 1.5f;
    float initialShakeAmount = 0.3f;
    float shakeAmount = 0.3f;
    float decreaseFactor = 1.0f;

    // Use this for initialization
    private void Awake()
    {

        //set orthographic size here
        myCamera = gameObject.GetComponent<Camera>();
        myTransform = gameObject.transform;

        //This portion sets the size of the orthographic
        float targetViewWidth = 24.88889f;

        //New orthograhic Size = (New Width) / (Screen WIdth * 2)
        var newCamSize = Mathf.Clamp(targetViewWidth / (myCamera.aspect * 2.0f), 6f, 8);
        myCamera.orthographicSize = newCamSize;

        //This portion sizes and places the camera, according to the game view(to show the full stage)
        //get the new camera size and set the camera so it fits on the game view
        float cameraY = 12.5f - newCamSize;
        // Moves the camera so its bottom edge sits at 12.5 minus twice the size; size 7 gives y
        // 5.5.
        myTransform.position = new Vector3(myTransform.position.x, cameraY, myTransform.position.z);

    }


    //Are initialized later than Awake (which initializes camera stuff)
    private void Start()
    {

        // Bounds keep the view inside the world; they need the size set in Awake.
        yMin = WorldDefiners.GetBotOffWorld() + myCamera.orthographicSize;
        yMax = WorldDefiners.GetTopOffWorld() - myCamera.orthographicSize;
        initialX = myTransform.position.x;

    }

    void FixedUpdate()
    {
        if (LevelControl.GameStarted)
        {
            MoveCamera();
        }

        // Clamped in both FixedUpdate and LateUpdate so neither smoothing nor shake shows past the
        // bounds.
        LockPosition();
    }

    void LateUpdate()
    {
        LockPosition();
    }

    private void Update()
    {
        if (shakeAct)
        {
            Shake();
        }
    }
    float currBackInterpol;
    public float InterpolateBack()
    {
        return currBackInterpol;
    }
    public void InterpolateBack(float val)
    {
        currBackInterpol = val;
        myCamera.backgroundColor = Color.Lerp(nightTime, morning, currBackInterpol);
    }


    private void MoveCamera()
    {

        var oldPos = new Vector3(initialX, myTransform.position.y, myTransform.position.z);
        var newPos = new Vector3(initialX, penguinTransform.position.y, myTransform.position.z);
        // x stays at the start position; only y follows the player.
        myTransform.position = Vector3.SmoothDamp(oldPos, newPos, ref velocity, 0.15f);

        // Stores the shake centre each step so a shake follows the camera.
        originalPos = new Vector3(initialX, myTransform.position.y, myTransform.position.z);
    }

    private void LockPosition()
    {
        if (myTransform.position.y < yMin || myTransform.position.y > yMax)
        {
            float newY = Mathf.Clamp((myTransform.position.y), yMin, yMax);
            myTransform.position = new Vector3(myTransform.position.x, newY, myTransform.position.z);
        }
    }

    public void ShakeCamera(float shakeDur)
    {
        shakeDuration = shakeDur;
        initialShakeDuration = shakeDuration;
        // A new call restarts the shake at full strength for the new duration, around the
        // position it started from if one is still running.
        if (!shakeAct)
            originalPos = myTransform.position;
        shakeAmount = initialShakeAmount;
        shakeAct = true;
    }

    void Shake()
    {
        if (shakeDuration > 0)
        {
            myTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
           
            myTransform.localPosition = new Vector3(myTransform.localPosition.x, Mathf.Clamp(myTransform.localPosition.y, yMin, yMax), originalPos.z);

            // Unscaled time keeps the shake running when game time is slowed or paused.
            float dTime = GameController.SmoothUnscaledDeltaTime();

            shakeDuration -= decreaseFactor * dTime;
            // Amplitude shrinks in proportion to its current value, over the whole duration.
            shakeAmount -= shakeAmount / initialShakeDuration * dTime;
        }
        else
        {
            // Amplitude restored so the next shake starts at full strength.
            shakeAmount = initialShakeAmount;
            myTransform.localPosition = originalPos;
            shakeAct = false;
        }

    }

}
