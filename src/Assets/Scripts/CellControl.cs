/*
 * Moves a cell by physics. Start gives it a random push and a blue-green tint. FixedUpdate adds
 * axis force while a virus player steers it through playerNum, then caps its speed. Collisions
 * with infected cells shrink it until it is destroyed. VirControl writes playerNum and
 * infectedNum, and -1 in either means none.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CellControl : MonoBehaviour {

	Rigidbody2D rb;
	SpriteRenderer sr;

	int speed = 5;

	public int playerNum =-1;
	public int infectedNum =-1;

	float maxVelocity = 5;
	void Start () {
		rb = GetComponent<Rigidbody2D>();
		sr = GetComponent<SpriteRenderer> ();
		rb.AddForce (new Vector2(Random.Range(-100f,100f), Random.Range(-100f,100f)));

		sr.color = new Color(0, Random.Range(0.2f, 1), Random.Range(0.2f, 1));

	}

	void Update () {
		if (playerNum >= 0) { 
			if (Input.GetKey ("joystick " + (playerNum+1) + " button 1")) {
				print ("Fire" + playerNum);
			}
		}
		if (playerNum == 0 || playerNum == 1) {
			if (Input.GetButtonDown ("Fire" + playerNum)) {
				print ("Fire" + playerNum);
			}
		}

	}

	void FixedUpdate() {
		if (playerNum >= 0) {
			rb.AddForce (new Vector2 (Input.GetAxis ("Horizontal" + playerNum), Input.GetAxis ("Vertical" + playerNum)) * speed);
		}
		rb.velocity = Vector2.ClampMagnitude (rb.velocity, maxVelocity);
	}

	void OnCollisionEnter2D(Collision2D coll) {		
		// Two plain Cell objects never shrink each other. Each hit takes 0.25 off the scale, so a
		// cell of scale 1 goes to 0.75, then 0.5, and is destroyed on the third hit at 0.25.
		if (coll.gameObject.CompareTag ("VirusCell") || (coll.gameObject.CompareTag("Cell") && gameObject.CompareTag("VirusCell"))) {
			transform.localScale -= new Vector3 (0.25f, 0.25f, 0); //shrink over time when other virus cells hit it
			if (transform.localScale.x < 0.5f) {
				Destroy (gameObject);
			}
		}
	}
}
