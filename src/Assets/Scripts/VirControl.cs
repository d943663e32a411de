/*
 * Steers a virus that rides an infected cell: LateUpdate snaps it onto that cell, and input turns
 * it or ejects it with a push. A free virus that touches a cell claims it and takes a point and
 * control from any earlier owner. Losing its cell starts a two-second timer, which zeroes the
 * score and destroys the virus unless it reattaches first.
 */
using System.Collections;
using UnityEngine;

public class VirControl : MonoBehaviour {
	GameObject attached;
	Rigidbody2D rb;

	public int playerNum = -1;
	bool dying;

	public Color myColor;
	ScoreControl sc;

	void Start () {
		rb = GetComponent<Rigidbody2D> ();
		sc = GameObject.FindGameObjectWithTag ("ScoreKeeper").GetComponent<ScoreControl> ();
		// For example, (1,1,0.1) sums to 2, so the body is drawn grey instead.
		if ((myColor.r + myColor.g) > 1.9f)//player's color is light
			GetComponent<SpriteRenderer> ().color = new Color (0.7f, 0.7f, 0.7f);
	}

	void Update () {
		float moveHorizontal = Input.GetAxis ("Horizontal" + playerNum);
		float moveVertical = Input.GetAxis ("Vertical" + playerNum);
		if (moveHorizontal != 0 || moveVertical != 0) {
			// Atan2 measures from the +x axis while the sprite's up is +y, hence the -90; input
			// (0,1) gives 0 degrees.
			float rotation = Mathf.Atan2 (moveVertical, moveHorizontal) * Mathf.Rad2Deg - 90;
			transform.eulerAngles = new Vector3 (0, 0, rotation);
		}
		for (int i = 0; i < 4; i++) {
			if (Input.GetKeyDown ("joystick " + (playerNum+1) + " button " + i) && attached != null) {
				Eject ();
			}
		}

		if (playerNum<2 && Input.GetButtonDown ("Eject"+ playerNum)  && attached != null) {
			Eject();
		}
	}

	public void Eject () {
		attached.GetComponent<CellControl> ().playerNum = -1;
		attached= null;
		rb.AddForce (transform.up * 500);
	}

	public IEnumerator DeathTimer() {
		yield return new WaitForSeconds (2);
		sc.PlayerDead (playerNum);
		Destroy (gameObject);

	}
	void LateUpdate () {
		if (attached != null) {
			transform.position = attached.transform.position;
		} else if(!dying){
			dying = true;
			StartCoroutine ("DeathTimer");
		}
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (other.CompareTag ("Cell") || other.CompareTag("VirusCell")) {
			if (attached == null) {
				if (sc != null) {
					sc.UpdateScore (playerNum, 1);
				}
				attached = other.gameObject;
				attached.tag = "VirusCell";
				var cell = attached.GetComponent<CellControl> ();
				if (cell.infectedNum >= 0) {
					sc.UpdateScore (cell.infectedNum, -1);
				}
				cell.infectedNum = playerNum;
				if(cell.playerNum >=0)
					GameObject.Find ("V" + cell.playerNum).GetComponent<VirControl>().Eject ();
				cell.playerNum = playerNum;
				attached.GetComponent<SpriteRenderer> ().color = myColor;
				if (dying) {
					StopCoroutine ("DeathTimer");
					dying = false;
				}
			}
		}
	}
}
