/*
 * On Start gives this object's SpriteRenderer a random sprite from the array and leaves it
 * unchanged when the array is empty.
 */
using UnityEngine;

public class SpriteChanger : MonoBehaviour {

    public Sprite[] sprites;

	// Use this for initialization
	void Start () {

        if(sprites.Length > 0) GetComponent<SpriteRenderer>().sprite = sprites[Random.Range(0, sprites.Length)];

	}

}
