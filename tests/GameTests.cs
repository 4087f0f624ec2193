using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The game, driven through Init as the start drives it. Init keeps its state in static fields, so it
/// is started once for all the tests, which run one after another in this class; each begins with a
/// new round through the new-round button. Frames of deltaTime 0 hold the reds and purples still,
/// while the cursor and the isolation check run on the clock.
/// </summary>
public class GameTests {
	
	private static readonly string afterStart;
	private static readonly string afterFirstUpdate;
	
	static GameTests() {
		Host.Begin();
		afterStart = Host.Show();
		Host.Frame(0);
		afterFirstUpdate = Host.Show();
	}
	
	[Fact]
	public void StartBuildsTheRoundAndTheFirstUpdateBringsTheRedsToTheCentre() {
		string[] view = afterStart.Split('\n');
		for (int h = 0; h < 37; h ++) {
			for (int w = 0; w < 20; w ++) {
				bool frame = h < 2 || h > 34 || w < 2 || w > 17;
				Assert.Contains(view[h][w], frame ? "#@" : ".-");
			}
		}
		(int w, int h) cursor = Cell(afterStart, '@');
		Assert.Contains(cursor.w, new[] { 0, 19 });
		Assert.Contains(cursor.h, new[] { 0, 36 });
		Assert.Contains('-', afterStart);
		Assert.DoesNotContain('o', afterStart);
		Assert.NotNull(GameObject.Find("backspace").GetComponent<BoxCollider>());
		Assert.NotNull(GameObject.Find("question").GetComponent<BoxCollider>());
		Assert.NotNull(GameObject.Find("refr").GetComponent<BoxCollider>());
		Assert.Equal('o', At(afterFirstUpdate, 10, 17));
	}
	
	[Fact]
	public void ArrowKeysWalkTheCursorAndTheTrailClosesOnTheWall() {
		NewRound();
		Step("LeftArrow");
		Assert.Equal((0, 0), Cell(Host.Show(), '@'));
		Hold("RightArrow", 0.1);
		Assert.Equal((1, 0), Cell(Host.Show(), '@'));
		Step("RightArrow");
		Walk("DownArrow", 3);
		Assert.Equal('#', At(Host.Show(), 2, 2));
		Step("LeftArrow");
		Step("RightArrow");
		string view = Host.Show();
		Assert.Equal((2, 3), Cell(view, '@'));
		Assert.Equal('#', At(view, 2, 2));
		Assert.DoesNotContain('X', view);
	}
	
	[Fact]
	public void OnScreenArrowsWalkTheCursorByMouseAndTouch() {
		NewRound();
		Step("UpArrow");
		Assert.DoesNotContain('-', Host.Show());
		Click(240, 400);
		Assert.Contains('-', Host.Show());
		Host.Command("click 56 180");
		Host.Frame(0);
		Assert.DoesNotContain('=', Host.Show());
		Host.Command("release");
		Host.Frame(0);
		Thread.Sleep(165);
		Host.Command("click 360 180");
		Host.Frame(0);
		Assert.Contains('=', Host.Show());
		Assert.Equal((1, 0), Cell(Host.Show(), '@'));
		Thread.Sleep(165);
		Host.Frame(0);
		Assert.Equal((2, 0), Cell(Host.Show(), '@'));
		Host.Command("release");
		Host.Frame(0);
		Thread.Sleep(165);
		Host.Frame(0);
		Assert.DoesNotContain('=', Host.Show());
		Assert.Equal((2, 0), Cell(Host.Show(), '@'));
		Host.Command("touch 240 80");
		Host.Frame(0);
		Assert.Contains('=', Host.Show());
		Assert.Equal((2, 1), Cell(Host.Show(), '@'));
		Host.Command("untouch");
		Host.Frame(0);
		Assert.DoesNotContain('=', Host.Show());
	}
	
	[Fact]
	public void TheRoundIsLostOnTheCursorsOwnTrailOnARedOnTheTrailAndOnAPurpleOnTheCursor() {
		NewRound();
		Walk("RightArrow", 2);
		Walk("DownArrow", 3);
		Step("UpArrow");
		AssertLost(2, 2);
		
		NewRound();
		Walk("DownArrow", 16);
		Walk("RightArrow", 9);
		AssertLost(9, 16);
		
		NewRound(() => Position("purple0").x < 0 || Position("purple1").x < 0 || Position("purple2").x < 0);
		Step("RightArrow");
		Walk("DownArrow", 17);
		Host.Frame(0.01f);
		Host.Frame(0.01f);
		AssertLost(1, 17);
	}
	
	[Fact]
	public void RedsBounceInsideTheWallAndPurplesKeepToTheBlocks() {
		NewRound();
		Vector3[] start = Positions();
		for (int i = 0; i < 150; i ++) {
			Host.Frame(0.02f);
			for (int k = 0; k < 5; k ++) {
				Vector3 red = Position("red" + k);
				Assert.InRange(red.x, -1.92f, 1.92f);
				Assert.InRange(red.y, -4.35f, 3.75f);
			}
			for (int k = 0; k < 3; k ++) {
				Vector3 purple = Position("purple" + k);
				Assert.True(Math.Abs(purple.x) > 1.99f || purple.y > 3.82f || purple.y < -4.42f);
			}
		}
		Vector3[] before = Positions();
		for (int i = 0; i < 25; i ++) {
			Host.Frame(0.02f);
		}
		Vector3[] after = Positions();
		for (int k = 0; k < 8; k ++) {
			Assert.NotEqual(start[k], after[k]);
			Assert.True(k > 4 || !before[k].Equals(after[k]), "the reds still move");
		}
	}
	
	[Fact]
	public void WallingRedsOffSpeedsThemUpAndAllFiveWin() {
		int row = 0;
		int col = 0;
		NewRound(() => Spread() && Apart(out row, out col));
		float before = Shift();
		Walk("RightArrow", 9);
		Walk("DownArrow", 35);
		Walk("UpArrow", 19);
		Walk("LeftArrow", 8);
		Still(8.5);
		Assert.Equal(1.4, Shift() / before, 2);
		Walk("RightArrow", 17);
		if (row > 0) {
			Walk("LeftArrow", 9);
			Walk("DownArrow", row - 16);
			Walk("RightArrow", 9);
		} else {
			Walk("LeftArrow", 18 - col);
			Walk("DownArrow", 19);
		}
		Stopwatch clock = Stopwatch.StartNew();
		while (!Host.Show().Contains("You win!") && clock.Elapsed.TotalSeconds < 9) {
			Still(0.05);
		}
		Assert.Contains("You win!", Host.Show());
		Vector3[] won = Positions();
		Host.Frame(0.5f);
		Assert.Equal(won, Positions());
		
		Host.Frame(0.31f);
		Click(320, 776);
		Assert.DoesNotContain("You win!", Host.Show());
		Host.Frame(0.01f);
		for (int k = 0; k < 5; k ++) {
			Assert.True(Math.Abs(Position("red" + k).x) < 0.0149f, "the reds are back at speed 1");
		}
	}
	
	[Fact]
	public void ButtonsStartANewRoundOpenThePortalAndTheAboutPageAndShrinkForAMoment() {
		NewRound();
		Walk("RightArrow", 2);
		Walk("DownArrow", 3);
		Assert.Equal('#', At(Host.Show(), 2, 2));
		Host.Frame(0.5f);
		Click(320, 776);
		string view = Host.Show();
		Assert.Equal('.', At(view, 2, 2));
		Assert.Equal(new string('#', 20), view.Split('\n')[1]);
		Assert.Equal('o', At(view, 10, 17));
		Assert.True(At(view, 0, 17) == 'p' || At(view, 18, 17) == 'p');
		Assert.Contains('-', view);
		Assert.DoesNotContain('X', view);
		
		Host.Frame(0.31f);
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		Click(80, 776);
		Assert.Equal(1.9f / 1.3f, GameObject.Find("backspace").transform.localScale.x, 4);
		Click(200, 776);
		Host.Frame(0.31f);
		Assert.Equal(1.9f, GameObject.Find("backspace").transform.localScale.x, 4);
		Click(200, 776);
		Step("Backspace");
		Step("Question");
		Console.SetOut(console);
		string[] urls = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
		Assert.Equal(4, urls.Length);
		Assert.NotEqual(urls[0], urls[1]);
		Assert.Equal(urls[0], urls[2]);
		Assert.Equal(urls[1], urls[3]);
	}
	
	[Fact]
	public void EscapeAndQQuit() {
		Host.quit = false;
		Step("Escape");
		Assert.True(Host.quit);
		Host.quit = false;
		Step("Q");
		Assert.True(Host.quit);
		Host.quit = false;
	}
	
	[Fact]
	public void AnErrorInUpdateShowsTheMessageOnce() {
		NewRound();
		GameObject camera = GameObject.Find("Main Camera");
		camera.name = "no camera";
		Click(240, 400);
		camera.name = "Main Camera";
		Assert.Contains("Error in Update", Host.Show());
		NewRound();
		Assert.DoesNotContain("Error in Update", Host.Show());
		camera.name = "no camera";
		Click(240, 400);
		camera.name = "Main Camera";
		Assert.DoesNotContain("Error in Update", Host.Show());
	}
	
	[Fact]
	public void StartWithoutAMainCameraShowsTheMessage() {
		NewRound();
		GameObject camera = GameObject.Find("Main Camera");
		camera.name = "no camera";
		GameObject go = new GameObject("Init without a camera");
		go.AddComponent<Init>();
		go.SendMessage("Start");
		camera.name = "Main Camera";
		Assert.Contains("Error in Start", Host.Show());
		NewRound();
		Assert.DoesNotContain("Error in Start", Host.Show());
	}
	
	// -------------------------------------------- helpers -------------------------------------------
	
	/// <summary>
	/// A new round through the new-round button until the cursor starts at the top left corner and the
	/// round suits the test.
	/// </summary>
	static void NewRound(Func<bool> suits = null) {
		for (int i = 0; i < 1000; i ++) {
			Host.Frame(0.31f);
			Click(320, 776);
			if (Cell(Host.Show(), '@') == (0, 0) && (suits == null || suits())) {
				return;
			}
		}
		Assert.Fail("no round suits the test");
	}
	
	static void Click(int x, int y) {
		Host.Command("click " + x + " " + y);
		Host.Frame(0);
		Host.Command("release");
		Host.Frame(0);
	}
	
	/// <summary>
	/// Holds the key for that long, once the last step is 160 ms past.
	/// </summary>
	static void Hold(string key, double seconds) {
		Thread.Sleep(165);
		Host.Command("key " + key);
		Stopwatch clock = Stopwatch.StartNew();
		do {
			Host.Frame(0);
			Thread.Sleep(5);
		} while (clock.Elapsed.TotalSeconds < seconds);
		Host.Command("up " + key);
		Host.Frame(0);
	}
	
	static void Step(string key) {
		Hold(key, 0);
	}
	
	static void Walk(string key, int steps) {
		for (int i = 0; i < steps; i ++) {
			Step(key);
		}
	}
	
	/// <summary>
	/// Frames with the field still for that long.
	/// </summary>
	static void Still(double seconds) {
		Stopwatch clock = Stopwatch.StartNew();
		while (clock.Elapsed.TotalSeconds < seconds) {
			Host.Frame(0);
			Thread.Sleep(10);
		}
	}
	
	static void AssertLost(int w, int h) {
		string view = Host.Show();
		Assert.Equal('X', At(view, w, h));
		Host.Frame(0.5f);
		Step("RightArrow");
		Assert.Equal(view, Host.Show());
	}
	
	static (int, int) Cell(string view, char c) {
		int i = view.IndexOf(c);
		return (i % 21, i / 21);
	}
	
	static char At(string view, int w, int h) {
		return view[h * 21 + w];
	}
	
	static Vector3 Position(string name) {
		return GameObject.Find(name).transform.position;
	}
	
	/// <summary>
	/// The reds, then the purples.
	/// </summary>
	static Vector3[] Positions() {
		Vector3[] positions = new Vector3[8];
		for (int k = 0; k < 8; k ++) {
			positions[k] = Position(k < 5 ? "red" + k : "purple" + (k - 5));
		}
		return positions;
	}
	
	/// <summary>
	/// Lets the reds run out from the centre as far as they go before one could come back past the
	/// middle or reach the top or bottom, in frames short enough to bounce true.
	/// </summary>
	static bool Spread() {
		Host.Frame(0.01f);
		float a = 0;
		float b = 0;
		for (int k = 0; k < 5; k ++) {
			a = Math.Max(a, Math.Abs(Position("red" + k).x) / 0.01f);
			b = Math.Max(b, Math.Abs(Position("red" + k).y) / 0.01f);
		}
		for (float t = 0.01f; t < Math.Min(3.45f / a, 3.7f / b); t += 0.005f) {
			Host.Frame(0.005f);
		}
		return true;
	}
	
	/// <summary>
	/// Whether walls down column 9 and along row 16 can wall off red2 (top left), red1 (bottom left)
	/// and red0 (top right) with clearance, a wall along a row or down a column can part red3 and
	/// red4 (bottom right), and no purple stands where the walls end on the side columns.
	/// </summary>
	static bool Apart(out int row, out int col) {
		Vector3[] p = Positions();
		row = 0;
		col = 0;
		for (int h = 18; h < 35 && row == 0; h ++) {
			if (Parts(4.2f - 0.25f * h, p[3].y, p[4].y)) {
				row = h;
			}
		}
		for (int w = 10; w < 18 && row == 0 && col == 0; w ++) {
			if (Parts(-2.375f + 0.25f * w, p[3].x, p[4].x)) {
				col = w;
			}
		}
		return p[2].x < -0.4f && p[2].x > -1.88f && p[2].y > 0.475f && p[2].y < 3.7f &&
			p[1].x < -0.4f && p[1].y < -0.075f && p[0].x > 0.15f && p[0].y > 0.475f &&
			p[3].x > 0.15f && p[3].y < -0.075f && p[4].x > 0.15f && p[4].y < -0.075f &&
			(row > 0 || col > 0) && Clear(p, -2.125f, 0.2f) && Clear(p, 2.125f, 0.2f) &&
			(row == 0 || Clear(p, 2.125f, 4.2f - 0.25f * row));
	}
	
	static bool Parts(float line, float a, float b) {
		return Math.Abs(line - a) > 0.27f && Math.Abs(line - b) > 0.27f && (line - a) * (line - b) < 0;
	}
	
	static bool Clear(Vector3[] p, float x, float y) {
		for (int k = 5; k < 8; k ++) {
			if (Math.Abs(p[k].x - x) < 0.2f && Math.Abs(p[k].y - y) < 0.2f) {
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// How far red2 moves in x in a frame of 2 ms.
	/// </summary>
	static float Shift() {
		float x = Position("red2").x;
		Host.Frame(0.002f);
		return Math.Abs(Position("red2").x - x);
	}
}
