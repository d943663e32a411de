/*
 * Checks Level1 through Program with xUnit. Each test's constructor seeds the stub random
 * generator with 7, starts a two-player round and plays one frame, so the round's objects exist
 * before the test body runs. Helpers find an object by the name "V" plus a number, find the
 * VirusCell-tagged cell with a given playerNum, place an object with zero velocity, or park it far
 * away and play a frame. Tests pass typed lines to Program.Play and check object state or the
 * returned state string.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class JobTests {
	public JobTests () {
		UnityEngine.Random.InitState (7);
		Program.Begin (2);
		Program.Play ("1");
	}

	static GameObject V (int i) => GameObject.Find ("V" + i);
	static GameObject Ridden (int i) => GameObject.FindGameObjectsWithTag ("VirusCell").First (c => c.GetComponent<CellControl> ().playerNum == i);
	static void Put (GameObject g, float x, float y) { g.transform.position = new Vector3 (x, y); g.GetComponent<Rigidbody2D> ().velocity = default; }
	static void Away (GameObject g) { Put (g, 100, 100); Program.Play ("1"); }

	[Fact]
	public void NewRound () {
		Assert.Equal (18, GameObject.FindGameObjectsWithTag ("Cell").Length);
		Assert.Equal (3, Ridden (1).transform.localScale.x);
		Assert.Equal (new Color (1, 1, 0.1f), V (0).transform.GetChild (0).GetComponent<SpriteRenderer> ().color);
	}

	[Fact]
	public void Steering () {
		Put (Ridden (0), 50, 50);
		Program.Play ("100, Horizontal0=1");
		Assert.InRange (Ridden (0).GetComponent<Rigidbody2D> ().velocity.x, 4.9f, 5f);
		Assert.Equal (-90, V (0).transform.eulerAngles.z);
	}

	[Fact]
	public void Fire () {
		var output = new System.IO.StringWriter ();
		Console.SetOut (output);
		// Both names go into Input.pressed for one frame. The expected text is what the scripts
		// print, since MonoBehaviour.print writes to Console.
		Program.Play ("Fire0, joystick 2 button 1");
		Assert.Equal ("Fire0\nFire1\n", output.ToString ());
	}

	[Fact]
	public void Eject () {
		Program.Play ("Horizontal0=1, Eject0");
		Program.Play ("Eject0");
		// The precision argument 3 compares to three decimal places.
		Assert.Equal (10, V (0).GetComponent<Rigidbody2D> ().velocity.x, 3);
	}

	[Fact]
	public void Infect () {
		var cell = Ridden (1);
		Program.Play ("Eject0");
		V (0).transform.position = cell.transform.position;
		Assert.StartsWith ("P1:2 | P2:0", Program.Play ("1"));
	}

	[Fact]
	public void Death () {
		var cell = Ridden (1);
		Program.Play ("Eject1");
		Away (V (1));
		Put (cell, 50, 50);
		Put (V (1), 50, 50);
		Program.Play ("100");
		Program.Play ("Eject1");
		Away (V (1));
		Assert.Contains ("V1", Program.Play ("98"));
		Assert.StartsWith ("P1:1 | P2:0", Program.Play ("1"));
	}

	[Fact]
	public void CellFights () {
		var cell = Ridden (0);
		var other = GameObject.FindGameObjectWithTag ("Cell");
		Put (cell, 50, 0);
		Away (other);
		cell.transform.localScale = new Vector3 (0.6f, 0.6f, 1);
		other.transform.localScale = new Vector3 (1, 1, 1);
		Put (other, 50.7f, 0);
		Program.Play ("1");
		Assert.Equal (0.75f, other.transform.localScale.x);
		// The stub's == treats a destroyed object as null, so this checks that the cell was
		// destroyed.
		Assert.True (cell == null);
	}

	[Fact]
	public void Camera () {
		Put (Ridden (0), -20, 10);
		Put (Ridden (1), 20, 10);
		Assert.Contains ("cam 0.00 10.00 11.00", Program.Play ("300"));
	}

	[Fact]
	public void RoundOver () {
		GameObject.Destroy (V (0));
		Assert.Contains ("PLAYER 2 WINS  Score: 1", Program.Play ("1"));
		GameObject.Destroy (V (1));
		Assert.Contains ("2 WINS", Program.Play ("149"));
		Assert.StartsWith ("P1:1 | P2:1 | cam", Program.Play ("2"));
		GameObject.Destroy (V (0));
		GameObject.Destroy (V (1));
		Assert.Contains ("DRAW | cam 0", Program.Play ("1"));
	}

	[Fact]
	public void Escape () {
		Program.Play ("escape");
		// ended turns true only when Load gets a scene name other than Level1, so the escape key
		// must cause such a load within one frame.
		Assert.True (Program.ended);
	}
}
