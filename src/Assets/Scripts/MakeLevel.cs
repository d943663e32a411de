/*
 * Builds a round and drives the camera. Start scatters 20 cells and puts a virus on each of the
 * first numPlayers cells, each with its own colour. It then collects the live viruses. Each
 * LateUpdate eases the camera toward the viruses' average position and sets its zoom from the
 * farthest one. When a virus has gone, the list is rebuilt, and with one or none left,
 * ScoreControl is told the round is over.
 */
using UnityEngine;

public class MakeLevel : MonoBehaviour {

	public GameObject cellPrefab;
	public GameObject virPrefab;

	Transform[] players;
	public Transform camTrans;
	public Camera cam;
	float camSpeed;

	int numPlayers = 2;
	void Start () {
		numPlayers = GlobalVars.numPlayers;
		float colorStep = 2f / (numPlayers-1);
		Cursor.visible = false;
		for (int i = 0; i < 20; i++) {
			var pos = new Vector2 (Random.Range (-9f, 9f), Random.Range (-5f, 5f));
			GameObject gc = Instantiate (cellPrefab, pos, Quaternion.identity);
			if (i < numPlayers) {
				// With 3 players colorStep is 1, which gives colours (1,1,0.1) and (1,0,0.1). The
				// third gets (1,0.1,1), because col 2 exceeds 1 and drops to 1.
				float col = colorStep * i;
				var c = new Color (1, 1 - col, 0.1f);
				if (col > 1) {
					col -= 1;
					c = new Color (1, 0.1f, col);
				}

				GameObject go = Instantiate (virPrefab, gc.transform.position, Quaternion.identity);

				gc.transform.localScale *= 3f; //keeping track of how strong the cell is.

				VirControl vc = go.GetComponent<VirControl> ();
				vc.playerNum = i;
				vc.myColor = c;
				go.transform.GetChild (0).GetComponent<SpriteRenderer> ().color = c;
				go.name = "V" + i;
				go.transform.localScale = new Vector3 (0.09f, 0.09f, 1); // to offset placing a virus

			} else {
				// Integer Random.Range excludes its upper bound, so other cells are scaled by 1 to
				// 4.
				gc.transform.localScale *= Random.Range (1, 5);
			}
		}
		GetPlayers ();
	}

	void LateUpdate() {
		CamTransition ();
	}

	void GetPlayers() {
		var v = GameObject.FindGameObjectsWithTag ("Virus");
		// A draw holds when the last viruses vanish together while more than one was tracked.
		bool draw = v.Length == 0 && numPlayers > 1;
		numPlayers = v.Length;
		players = new Transform[numPlayers];
		for (int i = 0; i < numPlayers; i++) {
			players [i] = v [i].GetComponent<Transform> ();
		}
		if (v.Length == 1 || draw) {
			int n = draw ? -1 : v [0].GetComponent<VirControl> ().playerNum;
			GameObject.FindGameObjectWithTag("ScoreKeeper").GetComponent<ScoreControl> ().RoundOver (n);
		}
			
		
	}
	void CamTransition() {
		if (camSpeed < 5) {
			camSpeed += 0.05f;
		}
		Vector3 avgPos = Vector3.zero;
		for (int i = 0; i < players.Length; i++) {
			if (players [i] != null) {
				avgPos += players [i].position;
			} else {
				camSpeed = 0;
				GetPlayers ();
			}
		}
		if (players.Length == 0) return;
		avgPos /=  players.Length;//divide by num players to get average pos.

		// The squared distance sets the zoom: a value of 100 gives 100*0.075-4.5 = 3, and the
		// result is clamped to 0..11.
		var z = GetFarthestDist (players) * 0.075f - 4.5f;
		z = Mathf.Clamp (z, 0, 11);
		Vector3 finalPos = new Vector3 (avgPos.x, avgPos.y, camTrans.position.z);

		camTrans.position = Vector3.Lerp (camTrans.position, finalPos, Time.deltaTime*camSpeed);

		cam.orthographicSize = Mathf.Lerp (cam.orthographicSize, z, Time.deltaTime*camSpeed);
	}
	float GetFarthestDist(Transform[] targets) {
		float maxDist = 0f;
		Vector3 camPos = camTrans.position;
		foreach (Transform target in targets) {
			Vector3 dirToTarget = target.position - camPos;
			float dist = dirToTarget.sqrMagnitude;
			if (dist > maxDist) {
				maxDist = dist;
			}
		}
		return maxDist;
	}
}
