/*
 * Keeps each player's score and its on-screen label. Start builds the labels with the same colour
 * steps MakeLevel gives the viruses, so they match. VirControl adds and removes points as cells
 * change hands and zeroes a score when its virus dies. MakeLevel calls RoundOver, which shows the
 * result and reloads Level1 after three seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ScoreControl : MonoBehaviour {
	public int[] Scores ;
	public GameObject[] ScoreText ;
	public GameObject roundScoreText;
	public Transform scorePanel;
	public Text alerts;

	int numPlayers = 2;

	void Start () {
		numPlayers = GlobalVars.numPlayers;
		float colorStep = 2f / (numPlayers-1);
		Scores = new int[numPlayers];
		ScoreText = new GameObject[numPlayers];
		for (int i = 0; i < numPlayers; i++) {
			float col = colorStep * i;
			var c = new Color (1, 1 - col, 0.1f);
			if (col > 1) {
				col -= 1;
				c = new Color (1, 0.1f, col);
			}
			//round score texts
			ScoreText [i] = Instantiate (roundScoreText);
			ScoreText [i].name = "P" + i;
			var st = ScoreText [i].GetComponent<Text> ();
			st.text = "P"+(i+1)+":0";
			st.color = c;
			ScoreText [i].transform.SetParent (scorePanel);
		}

	}

	public void UpdateScore(int i, int value) {
		Scores [i] += value;
		ScoreText[i].GetComponent<Text> ().text = "P" + (i+1)+ ":" + Scores [i];
	}


	public void PlayerDead(int i) {
		Scores [i] = 0;
		ScoreText[i].GetComponent<Text> ().text = "P" + (i+1)+ ":" + Scores [i];
	}

	public void RoundOver(int winner) {
		// A winner below zero means a draw, so Scores is not indexed in that case.
		alerts.text=winner < 0 ? "DRAW" : "PLAYER " + (winner+1) + " WINS \n Score: " + Scores [winner];
		Invoke ("LoadNextLevel", 3);
	}
	void LoadNextLevel() {
		SceneManager.LoadSceneAsync ("Level1");
	}

	void Update () {
		if (Input.GetKey ("escape")) {
			SceneManager.LoadSceneAsync ("Start");
		}
	}
}
