using UnityEngine;

/*  CLASS: SnowmobileRotation
 *  DESC: Tilts the vehicle up or down depending on whether floor is found under its back and front.
 *        At the moment, this script only controls the SNOW_MOBILE.
 */
public class SnowmobileRotation : MonoBehaviour
{
    Transform myTransform;
    float frontProbeOffset;
    float probeEndY;

    float zRef;
    float z;
    float zRefD;
    float zRefR;

    float zDampUp = 0.15f;
    float zDamp = 0.05f;
    float zDampDown = 0.15f;

    float zTargetUp = 16f;
    float zTargetDown = -16f;


    void Start()
    {
        myTransform = transform;
        // Probe points sit at 0.6 of the sprite width ahead and 0.42 (0.6 * 0.7) behind the
        // center.
        frontProbeOffset = GetComponent<SpriteRenderer>().sprite.bounds.size.x * 0.6f;
        probeEndY = -GetComponent<SpriteRenderer>().sprite.bounds.size.y * 0.7f;
    }

    void Update()
    {
        Vector2 posL = new Vector2(myTransform.position.x - (frontProbeOffset * 0.7f), myTransform.position.y);
        Vector2 posR = new Vector2(myTransform.position.x + frontProbeOffset, myTransform.position.y);

        // The ray goes down to a fixed world height, probeEndY, not a distance below the vehicle.
        if (!Physics2D.Linecast(posL, new Vector3(posL.x, probeEndY), 1 << LayerMask.NameToLayer("Floor")))
        {
            // No floor under the back tilts the nose up to 16 degrees; no floor under the front
            // tilts it down to -16.
            z = Mathf.SmoothDamp(z, zTargetUp, ref zRef, zDampUp);
            myTransform.rotation = Quaternion.Euler(0, 0, z);
        }
        else if (!Physics2D.Linecast(posR, new Vector3(posR.x, probeEndY), 1 << LayerMask.NameToLayer("Floor")))
        {
            z = Mathf.SmoothDamp(z, zTargetDown, ref zRefD, zDampDown);
            myTransform.rotation = Quaternion.Euler(0, 0, z);
        }
        else if (myTransform.rotation.z != 0)
        {
            z = Mathf.SmoothDamp(z, 0, ref zRefR, zDamp);
            myTransform.rotation = Quaternion.Euler(0, 0, z);
        }
    }
}
