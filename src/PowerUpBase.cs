/*
 * Keeps a cover object pinned at a fixed offset from a target each LateUpdate and destroys it once
 * the target is gone. SetFollowObj must be called first; with no target, the first LateUpdate
 * destroys it.
 */
using UnityEngine;

/*  CLASS: PowerUpBase
 *  DESC: Controls the cover models.
 */
public class PowerUpBase : MonoBehaviour
{
    Transform followObj;
    Transform myTransform;
    Vector2 offset;



    void Start()
    {
        myTransform = transform;
    }

    void LateUpdate()
    {
        if(followObj)
        {
            myTransform.position = new Vector3(followObj.position.x + offset.x, followObj.position.y + offset.y);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void SetFollowObj(GameObject obj, Vector2 offset)
    {
        this.followObj = obj.transform;
        this.offset = offset;
    }
}
