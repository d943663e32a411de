// Does Unity's part: builds Level1, runs its frames on typed input, prints its state.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	public static bool ended;
	static ScoreControl score;
	static MakeLevel level;

	/// <summary>
	/// Player count comes from the first argument, else 2. Lines are read until input ends or a
	/// scene other than Level1 has loaded, and state is printed only while the run goes on.
	/// </summary>
	public static void Main (string[] args) {
		Begin (args.Length > 0 ? int.Parse (args [0]) : 2);
		for (string line; !ended && (line = Console.ReadLine ()) != null;) {
			var state = Play (line);
			if (!ended) Console.WriteLine (state);
		}
	}

	public static void Begin (int players) {
		GlobalVars.numPlayers = players;
		ended = false;
		Engine.loader = Load;
		Engine.Load ("Level1");
	}

	static void Load (string scene) {
		// Engine.Load calls this on every scene load. The assignment sets ended, so any other
		// scene name ends the run and is printed instead of built.
		if (ended = scene != "Level1") { Console.WriteLine (scene); return; }
		score = new GameObject ("ScoreKeeper") { tag = "ScoreKeeper" }.AddComponent<ScoreControl> ();
		score.roundScoreText = new GameObject ("RoundScore");
		score.roundScoreText.AddComponent<Text> ();
		score.scorePanel = new GameObject ("ScorePanel").transform;
		score.alerts = new GameObject ("Alerts").AddComponent<Text> ();
		level = new GameObject ("Level").AddComponent<MakeLevel> ();
		// Only these two objects join the scene and so get Start and update calls. The camera,
		// texts and prefabs are reached through fields, and the prefabs stay out of tag searches
		// until Instantiate copies them into the scene.
		Engine.scene.AddRange (new [] { score.gameObject, level.gameObject });
		level.cam = new GameObject ("Main Camera").AddComponent<Camera> ();
		level.camTrans = level.cam.transform;
		level.camTrans.position = new Vector3 (0, 0, -10);
		level.cellPrefab = Prefab<CellControl> ("Cell");
		level.virPrefab = Prefab<VirControl> ("Virus");
		level.virPrefab.GetComponent<Collider2D> ().isTrigger = true;
		new GameObject ("Sprite").AddComponent<SpriteRenderer> ().transform.SetParent (level.virPrefab.transform);
	}

	static GameObject Prefab<T> (string tag) where T : Component, new () {
		var g = new GameObject (tag) { tag = tag };
		g.AddComponent<Rigidbody2D> ();
		g.AddComponent<SpriteRenderer> ();
		g.AddComponent<Collider2D> ();
		g.AddComponent<T> ();
		return g;
	}

	public static string Play (string line) {
		int frames = 1;
		Input.axes.Clear ();
		foreach (var item in line.Split (',').Select (s => s.Trim ())) {
			var kv = item.Split ('=');
			// name=value sets an axis held for every frame of this line, and a bare integer sets
			// the frame count. Anything else is a key, pressed on the first frame only because
			// pressed is cleared after each frame.
			if (kv.Length == 2) Input.axes [kv [0]] = float.Parse (kv [1]);
			else if (int.TryParse (item, out var n)) frames = n;
			else Input.pressed.Add (item);
		}
		for (int i = 0; i < frames && !ended; i++) {
			Engine.Frame ();
			Input.pressed.Clear ();
		}
		// Empty texts are dropped, so a line reads like "P1:0 | P2:0 | cam 0.00 0.00 5.00 | V0
		// 1.00 -2.00": score texts, then alerts with no line breaks, then camera x, y and size,
		// then each virus name and place.
		var texts = score.scorePanel.children.Select (t => t.GetComponent<Text> ().text).Append (score.alerts.text.Replace ("\n", "")).Where (t => t != "");
		var places = GameObject.FindGameObjectsWithTag ("Virus").Select (v => v.name + XY (v.transform));
		return string.Join (" | ", texts.Append ($"cam{XY (level.camTrans)} {level.cam.orthographicSize:0.00}").Concat (places));
	}

	static string XY (Transform t) => $" {t.position.x:0.00} {t.position.y:0.00}";
}
