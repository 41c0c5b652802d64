using UnityEngine;

/*  CLASS: AmbientController
 *  DESC: Shows the aurora while it is on, and once the run starts turns the camera's background from
 *        night to morning.
 */
public class AmbientController : MonoBehaviour
{
    // Static, so Splash can turn it off from the saved setting or its lag check.
    public static bool auroraActive = true;

    // Set by GameStages when the run starts.
    public bool ambientActive;

    public GameObject aurora;
    public float timeToMorning = 120f;

    CameraScript cameraScript;

    void Start()
    {
        cameraScript = FindObjectOfType<CameraScript>();
    }

    void Update()
    {
        if (aurora.activeSelf != auroraActive)
        {
            aurora.SetActive(auroraActive);
        }

        // Goes from 0 (nightTime) to 1 (morning) over timeToMorning seconds of game time.
        if (ambientActive && cameraScript.InterpolateBack() < 1)
        {
            cameraScript.InterpolateBack(Mathf.Clamp01(cameraScript.InterpolateBack() + Time.deltaTime / timeToMorning));
        }
    }
}
