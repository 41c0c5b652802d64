/*
 * While initialize is set, moves the object right at a speed picked once in Start between
 * speed_min and speed_max. Any trigger entry sets reached, which Splash waits for.
 */
using UnityEngine;


public class Splash_Move : MonoBehaviour
{
    public bool initialize, reached;
    float speed;
    public float speed_max = 6;
    public float speed_min = 6;

    void Start()
    {
        speed = Random.Range(speed_min, speed_max);
    }

    void Update()
    {
        if (initialize)
        {
            transform.position += new Vector3(speed * Time.deltaTime, 0, 0);
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        reached = true;
    }
}
