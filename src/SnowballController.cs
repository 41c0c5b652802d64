/*
 * Moves the sprite left at 4 units per second while floor lies ahead, then freezes its animation
 * and stops updating.
 */
using UnityEngine;

public class SnowballController : MonoBehaviour {

	private Transform myTransform;
	private bool moveLeft;
	private float xLeftPad;

	// Use this for initialization
	void Start () {
		this.myTransform = this.transform;
		this.xLeftPad = this.GetComponent<SpriteRenderer> ().sprite.bounds.size.x * 2;
		this.myTransform.position += new Vector3 (0, this.GetComponent<SpriteRenderer>().sprite.bounds.size.y / 3);
	}
	
	// Update is called once per frame
	void Update () {
		// Probes straight down to y = -3 from a point two sprite widths left of the object,
		// hitting only the Floor layer.
		if (Physics2D.Linecast(new Vector2(this.myTransform.position.x - xLeftPad, this.myTransform.position.y), new Vector2(this.myTransform.position.x - xLeftPad, -3), 1 << LayerMask.NameToLayer("Floor"))) {
			this.myTransform.position -= new Vector3 (4 * Time.deltaTime, 0, 0);
		} else {
			this.GetComponent<Animator> ().speed = 0;
			// Disabling the component halts Update, so the motion does not resume on its own.
			this.enabled = false;
		} 
			

	}
}
