/*
 * Keeps an icon at a fixed vertical offset from a tracked object while leaving its own x alone. It
 * destroys itself once the object comes within 1.5 units horizontally. SetParent must run before
 * the first Update.
 */
using UnityEngine;

public class DangerIcon : MonoBehaviour
{
    private Transform myTransform;

    private Transform parentTransform;
    private float offset;

    void Start()
    {
        myTransform = transform;

    }

    void Update()
    {
        myTransform.position = new Vector3(myTransform.position.x, parentTransform.position.y + offset);

        if (Mathf.Abs(myTransform.position.x - parentTransform.position.x) <= 1.5f)
        {
            Destroy(gameObject);
        }
    }

    public void SetParent(GameObject parent, float offset)
    {
        parentTransform = parent.transform;
        this.offset = offset;
    }

}
