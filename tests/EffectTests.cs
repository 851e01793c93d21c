/*
 * Drives loading screens, visual effects, developer keys, inspector tools and the tween sample
 * scene, each from a fresh start through Game.Start, Game.StartLevel or Game.Reset. Time moves by
 * "wait" commands or Host.RunFrames. Values that change over time are sampled frame by frame into
 * lists and checked by minimum, maximum or membership, not at one exact frame. Effects that no
 * scene holds are put on bare GameObjects built by Holder. Their public fields are set before the
 * first frame runs, so their first update already sees them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Loading screens, effects, developer keys and tools, and the tween samples.</summary>
public class EffectTests
{
	/// <summary>
	/// Builds a GameObject named after T with the given component types followed by T, and returns
	/// T's instance; for example Holder&lt;FadeOutObject&gt;(typeof(MeshRenderer)) gives an object
	/// "FadeOutObject" carrying a MeshRenderer and a FadeOutObject.
	/// </summary>
	static T Holder<T>(params System.Type[] with) where T : Component => new GameObject(typeof(T).Name, with.Append(typeof(T)).ToArray()).GetComponent<T>();

	[Fact]
	public void TheLoadingScreenLoadsTheLevelAfterASecondAndAQuarter()
	{
		// The 1.1 s and 0.3 s waits bracket the switch: still Loading at 1.1 s, Level by 1.4 s, so
		// the change falls in between. The extra second gives the level time to build MainPuzzle.
		Game.Start(scene: "Loading");
		Game.Run("wait 1.1");
		Assert.Equal("Loading", Host.ActiveScene);
		Game.Run("wait 0.3");
		Assert.Equal("Level", Host.ActiveScene);
		Game.Run("wait 1");
		Assert.NotNull(GameObject.Find("MainPuzzle"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheProgressScreenCountsUpShowsReadyLoadsOnReadyAndTipsWrap()
	{
		Game.Start();
		SceneManager.LoadScene("LoadingProgress");
		var shown = new List<string>();
		// Reads the percentage each frame. The null-conditional leaves a null entry once the text
		// is no longer among the active texts, so only membership of "30%" and "60%" is checked.
		for (int i = 0; i < 6; i++) { Host.RunFrames(1); shown.Add(Host.ActiveTexts().FirstOrDefault(t => t.name == "LoadingPercentage")?.text); }
		Assert.Contains("30%", shown);
		Assert.Contains("60%", shown);
		Assert.False(Game.Text("LoadingPercentage").enabled);
		Assert.NotNull(GameObject.Find("ReadyButton"));
		TestLoadingScreen loading = GameObject.Find("LoadingController").GetComponent<TestLoadingScreen>();
		var tips = new HashSet<string>();
		// Twice the tip count of Next presses visits every tip even across the wrap. Comparing the
		// sorted set with the sorted tips shows each tip appears and nothing else does.
		for (int i = 0; i < 2 * loading.tips.Length; i++) { Game.Run("press NextTipButton"); tips.Add(loading.tipText.text); }
		Assert.Equal(loading.tips.OrderBy(t => t), tips.OrderBy(t => t));
		while (loading.tipText.text != loading.tips[0]) Game.Run("press NextTipButton");
		// From the first tip, Previous must wrap round to the last one.
		Game.Run("press PreviousTipButton");
		Assert.Equal(loading.tips.Last(), loading.tipText.text);
		Assert.Equal("LoadingProgress", Host.ActiveScene);
		Game.Run("press ReadyButton");
		Game.Run("wait 0.1");
		Assert.Equal("Level", Host.ActiveScene);
	}

	[Fact]
	public void AClearedPieceExplodesInTheMatchedColourAndACrackRaisesDustThatGoes()
	{
		Game.StartLevel();
		Game.Run("press RecenterButton");
		Game.Run("wait 1");
		// Colour 1 on face slot 3 for three pieces gives a known run once 3-2-3 is tapped into
		// place.
		Game.Board(3, "1-3-3", "2-3-3", "3-2-3");
		Game.Run("tap 3-2-3");
		Game.Run("wait 0.1");
		ExplodingCube cube = GameObject.Find("ExplodingCube(Clone)").GetComponent<ExplodingCube>();
		// Colour 1 matches colorTextures[0], so every side of the exploding cube takes the first
		// colour.
		Assert.All(cube.sides, s => Assert.Equal(cube.colorTextures[0], s.GetComponent<Renderer>().material.color));
		Assert.All(cube.sides, s => Assert.Equal(2, s.GetComponent<Rigidbody>().forces.Count));
		Game.Piece("1-1-1").ConvertPieceToBlocker(2);
		GameObject dust = GameObject.Find("DustParticle(Clone)");
		Assert.NotNull(dust);
		Game.Run("wait 0.5");
		// A second blocker 0.5 s after the first makes a second dust cloud.
		Game.Piece("1-1-2").ConvertPieceToBlocker(2);
		Game.Run("wait 0.7");
		// At 1.2 s the first cloud is gone (Unity's == null is true for a destroyed object) while
		// the 0.7 s old second one remains, so the dust lasts between 0.7 and 1.2 s.
		Assert.True(dust == null && GameObject.Find("DustParticle(Clone)") != null);
		Game.Run("wait 2.5");
		Assert.Null(GameObject.Find("ExplodingCube(Clone)"));
		Assert.Null(GameObject.Find("DustParticle(Clone)"));
	}

	[Fact]
	public void TheFadesPingPongOrRunOutTheirAlpha()
	{
		Game.StartLevel();
		var empty = PuzzleMovement.emptySpaceCube.GetComponent<Renderer>();
		var alphas = new List<float>();
		FadeInOutUIImage fade = Holder<FadeInOutUIImage>(typeof(RectTransform), typeof(Image));
		Image image = fade.imageToFade = fade.GetComponent<Image>();
		FadeOutObject fading = Holder<FadeOutObject>(typeof(MeshRenderer));
		FadeObjectInandOut second = Holder<FadeObjectInandOut>(typeof(MeshRenderer));
		// The empty slot's fourth material is sampled for 60 frames. Its alpha must swing between
		// roughly 0.1–0.15 and 0.35–0.4.
		for (int i = 0; i < 60; i++) { Host.RunFrames(1); alphas.Add(empty.materials[3].color.a); }
		// A fresh FadeObjectInandOut shows the same alpha as the empty slot in the same frame.
		Assert.Equal(empty.materials[3].color.a, second.GetComponent<Renderer>().material.color.a);
		Assert.InRange(alphas.Min(), 0.1f, 0.15f);
		Assert.InRange(alphas.Max(), 0.35f, 0.4f);
		// The UI image alpha follows Mathf.PingPong(Time.time, 1) to three decimals.
		Assert.Equal(Mathf.PingPong(Time.time, 1), image.color.a, 3);
		Assert.True(fading.GetComponent<Renderer>().material.color.a <= 0);
	}

	[Fact]
	public void TheTimerFadesToGreenYellowOrRedByItsFill()
	{
		Game.StartLevel();
		Image timer = GameObject.Find("Timer").GetComponent<Image>();
		Color[] colours = timer.GetComponent<TimerColorChange>().colors;
		// Time is stopped so the timer cannot drain while each fill is set. 0.7 and 0.6 give
		// colour 0, 0.5 gives colour 1 and 0.2 gives colour 2.
		Time.timeScale = 0;
		foreach (var (fill, colour) in new[] { (0.7f, 0), (0.6f, 0), (0.5f, 1), (0.2f, 2) })
		{
			timer.fillAmount = fill;
			Host.RunFrames(1);
			Assert.Equal(colours[colour], timer.crossFadeColor);
		}
	}

	[Fact]
	public void PanTextureScrollsItsTextureOrRestoresTheFrame()
	{
		Game.Reset();
		PanTexture pan = Holder<PanTexture>(typeof(MeshRenderer));
		// Two materials, because the pan writes the second one (index 1).
		pan.GetComponent<MeshRenderer>().materials = new[] { new Material(), new Material() };
		pan.textureToPan = new Texture2D(1, 1);
		pan.frameTexture = new Texture2D(1, 1);
		pan.panTexture = true;
		Host.RunFrames(60);
		Material last = pan.GetComponent<MeshRenderer>().materials[1];
		// While panning, the x offset is half the elapsed time; for example Time.time 2.0 gives
		// 0.5 × 2.0 = 1.0.
		Assert.Equal((pan.textureToPan, Time.time * 0.5f), (last.mainTexture, last.mainTextureOffset.x));
		pan.panTexture = false;
		Host.RunFrames(1);
		// Turning panning off puts the frame texture back with a zero y offset.
		Assert.Equal((pan.frameTexture, 0f), (last.mainTexture, last.mainTextureOffset.y));
	}

	[Fact]
	public void ACycledCubeTakesAQuarterTurnRotationAndGrowsBackToFull()
	{
		Game.Reset();
		CubeCycler cycler = Holder<CubeCycler>();
		cycler.explosionParticle = new GameObject("Burst");
		// StartCoroutine runs the coroutine up to its first yield at once. The shrunk scale, the
		// burst and the quarter-turn angles can therefore be checked before any frame runs.
		cycler.StartCoroutine(cycler.CycleCube(true));
		Assert.Equal(0.125f, cycler.transform.localScale.x);
		Assert.NotNull(GameObject.Find("Burst(Clone)"));
		Vector3 turn = cycler.transform.localEulerAngles;
		Assert.All(new[] { turn.x, turn.y, turn.z }, a => Assert.Equal(0, Mathf.Round(a) % 90));
		Host.RunFrames(6);
		// 0.125 → 0.875 after six frames and exactly 1 after three more fits growth of 0.125 per
		// frame that stops at full size.
		Assert.Equal(0.875f, cycler.transform.localScale.x);
		Host.RunFrames(3);
		Assert.Equal(Vector3.one, cycler.transform.localScale);
	}

	[Fact]
	public void ScaleMotorWaitsThenShrinksTheObjectAway()
	{
		Game.Reset();
		ScaleMotor motor = Holder<ScaleMotor>();
		Host.RunFrames(4);
		// After four frames the motor has not shrunk yet; within 60 more it is below 0.02 and
		// shrinks x and z alike.
		Assert.Equal(1, motor.transform.localScale.x);
		Host.RunFrames(60);
		Assert.InRange(motor.transform.localScale.x, 0, 0.02f);
		Assert.Equal(motor.transform.localScale.x, motor.transform.localScale.z, 4);
	}

	[Fact]
	public void CameraShakeShakesTheMainCameraAndPutsItBack()
	{
		Game.Reset();
		Camera camera = Build.MainCamera();
		camera.transform.position = new Vector3(0, 0, -10);
		Holder<CameraShake>();
		var moved = new List<Vector3>();
		for (int i = 0; i < 6; i++) { Host.RunFrames(1); moved.Add(camera.transform.position); }
		Assert.Contains(moved, p => p != new Vector3(0, 0, -10));
		// Every sampled position stays within 0.35 of the start, and at least one differs from it.
		Assert.All(moved, p => Assert.True(Vector3.Distance(p, new Vector3(0, 0, -10)) < 0.35f));
		Host.RunFrames(14);
		// Twenty frames after the start the camera is exactly back at its old position.
		Assert.Equal(new Vector3(0, 0, -10), camera.transform.position);
	}

	[Fact]
	public void TheRandomizerKeyScramblesEveryPiece()
	{
		Game.StartLevel();
		string[] before = Game.Orientations();
		Game.Run("key e");
		Game.Run("wait 3");
		// Each piece's orientation string must differ from its own earlier string, not just the
		// cube's as a whole.
		Assert.All(Game.Orientations().Zip(before), x => Assert.NotEqual(x.Second, x.First));
	}

	[Fact]
	public void TheZoomKeysTakeTheCameraOutAndBack()
	{
		Game.Reset();
		Camera camera = Build.MainCamera();
		camera.transform.position = new Vector3(0, 0, -10);
		Holder<LevelComplete>();
		// One frame lets the component start before the keys are read.
		Host.RunFrames(1);
		Game.Run("key l");
		Host.RunFrames(40);
		Assert.Equal(-12110, camera.transform.position.z);
		Game.Run("key o");
		Host.RunFrames(40);
		Assert.Equal(-10, camera.transform.position.z);
	}

	[Fact]
	public void TheMenuTestKeysTurnTheCubeAQuarterEachWay()
	{
		Game.Reset();
		MenuTest test = Holder<MenuTest>();
		test.menuCube = new GameObject("Cube");
		test.rotationDirection = 1;
		test.rotationSpeed = 0.5f;
		Game.Run("key e");
		Host.RunFrames(40);
		// With direction 1, key e brings the cube to 90° about y.
		Assert.Equal(90, test.menuCube.transform.localEulerAngles.y, 3);
		Game.Run("key r");
		Host.RunFrames(40);
		// Key r turns it back. The inverse's y modulo 360 is taken so that both 0° and 360° pass.
		Assert.Equal(0, Quaternion.Inverse(test.menuCube.transform.rotation).eulerAngles.y % 360, 3);
	}

	[Fact]
	public void GiveMeStatsFollowsThePointerAndNamesThePieceOrientationUnderIt()
	{
		Game.StartLevel();
		GiveMeStats stats = Holder<GiveMeStats>();
		stats.giveMeStatsText = Build.Label("Stats", null);
		Vector3 point = Camera.main.WorldToScreenPoint(GameObject.Find("2-2-1").transform.position);
		// The same ray, cast 4500 units, finds the collider really under the pointer, which may be
		// a different piece in front of 2-2-1.
		Physics.Raycast(Camera.main.ScreenPointToRay(point), out RaycastHit hit, 4500);
		Host.Mouse(point, false, false);
		Host.RunFrames(1);
		Assert.Equal(string.Join(",", hit.collider.GetComponent<GamePieceScript>().orientation), stats.giveMeStatsText.text);
		// Six colours, each 1–9, comma-separated, and the label sits exactly at the pointer.
		Assert.Matches(@"^[1-9](,[1-9]){5}$", stats.giveMeStatsText.text);
		Assert.Equal(point, stats.giveMeStatsText.rectTransform.position);
	}

	[Fact]
	public void SpaceSpawnsTheParticleAndTestPrintsItsRoundedNumber()
	{
		Game.Reset();
		ParticleInstantiate spawner = Holder<ParticleInstantiate>();
		spawner.particle = new GameObject("Spark");
		spawner.spawnLocation = new GameObject("Spot").transform;
		spawner.spawnLocation.position = new Vector3(1, 2, 3);
		Holder<Test>();
		// One frame lets both components start before space is pressed.
		Host.RunFrames(1);
		Game.Run("key space");
		Assert.Equal(new Vector3(1, 2, 3), GameObject.Find("Spark(Clone)").transform.position);
		Assert.Contains("10.1", Host.Log);
	}

	[Fact]
	public void TheSamplesMoveTwoAlongXAndTurnAQuarterAndBackWithTheirLabels()
	{
		Game.Start(scene: "TweenSamples");
		Transform moving = GameObject.Find("MovingSample").transform, turning = GameObject.Find("RotatingSample").transform;
		var xs = new List<float>();
		var angles = new List<float>();
		for (int i = 0; i < 150; i++) { Host.RunFrames(1); xs.Add(moving.position.x); angles.Add(turning.localEulerAngles.x); }
		Assert.InRange(xs.Max(), 1.9f, 2f);
		// After the x peak (1.9–2), the later samples come back within 0.1 of zero.
		Assert.InRange(xs.Skip(xs.IndexOf(xs.Max())).Min(), 0, 0.1f);
		Assert.InRange(angles.Max(), 89f, 90.01f);
		string shown = Game.Run("show");
		Assert.Contains("Label: iTween works with C#", shown);
		// Pressing the link button prints the opened address, so it is matched exactly, newline
		// included.
		Assert.Equal("opened http://itween.pixelplacement.com\n", Game.Run("press http://itween.pixelplacement.com"));
	}
}
