/*
 * Starts the game and checks the menu it reaches: frames capped at 30, the cube turning within a
 * second, the title fading, six lives and no logged errors.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartUpTests
{
	[Fact]
	public void SplashCapsFramesThenMenuSpinsTheCubeAndShowsFullLives()
	{
		Game.Start();
		Assert.Equal(30, Application.targetFrameRate);
		Assert.Equal("Menu", Host.ActiveScene);
		Transform cube = GameObject.Find("MenuCube").transform;
		Quaternion before = cube.rotation;
		Game.Run("wait 1");
		Assert.NotEqual(before.eulerAngles, cube.rotation.eulerAngles);
		Assert.NotEqual(Color.white, GameObject.Find("TitleLetter1").GetComponent<Text>().crossFadeColor);
		Assert.Contains("LifeTimer: Lives: 6\n", Game.Run("show"));
		Assert.Empty(Host.Errors);
	}
}
