using UnityEngine;

public class PointerMover : MonoBehaviour {

	public GameObject clickPart;
    public Transform partPos; 

    //Spawns particle effect on start of tutorial screen
    void Start () 
    {
    	// Parented to this object, so the effect moves and is destroyed with the pointer.
    	Instantiate(clickPart, partPos.position, Quaternion.identity, this.transform);
    }   
}
