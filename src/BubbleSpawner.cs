/*
 * Every 1.5 seconds, starting almost at once, creates one Bubbles prefab at each spawner position,
 * parented to this object and keeping the prefab's own rotation.
 */
using UnityEngine;

public class BubbleSpawner : MonoBehaviour {
    
    public Transform[] spawners;

    public GameObject Bubbles;
    private Quaternion bubbleRot;

	// Use this for initialization
	void Start ()
    {
        bubbleRot = Bubbles.transform.rotation;
        InvokeRepeating("SpawnBubble", 0.01f, 1.5f);
        
	}

    void SpawnBubble()
    {
        for (int i = 0; i < spawners.Length; i++)
            Instantiate(Bubbles, spawners[i].position, bubbleRot, transform);
    }

}
