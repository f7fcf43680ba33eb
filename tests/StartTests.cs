/*
 * Checks that the intro plays until a tap or Escape skips it and the main menu then appears, and
 * that the Twitter calls return without error off the phone.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Theory]
	[InlineData("tap tapToSkip")]
	[InlineData("key Escape")]
	public void IntroRunsUntilSkippedThenTheMainMenuShows(string skip)
	{
		// A tap during the intro moves it on to panel seven without ending it.
		Session session = Play.Start().Do("frames 30", "down 100 100", "up 100 100", "frames 5");
		Assert.True(GameScript.introCam != null);
		Assert.Contains("IntroPanel07", Session.ScreenText());
		Assert.False(GameScript.mainPlanet.activeSelf);

		// The long shakes of panels 5 and 6, cut short, leave the viewport where it was.
		IntroPanel05Script five = Play.Find("IntroPanel05").GetComponent<IntroPanel05Script>();
		IntroPanel06Script six = Play.Find("IntroPanel06").GetComponent<IntroPanel06Script>();
		five.ShakeCamera();
		six.ShakeCamera();
		session.Do("frames 10");
		// After ten frames of shaking, at least one of the two viewports has moved.
		Assert.NotEqual(0, five.camera.rect.x + six.camera.rect.y);
		five.StopCameraShake();
		six.StopCameraShake();
		Assert.Equal(new Rect(0, 0, 1, 1), five.camera.rect);
		Assert.Equal(new Rect(0, 0, 1, 1), six.camera.rect);

		session.Do(skip, "frames 5");

		Assert.True(GameScript.introCam == null);
		Assert.StartsWith("screens: MainMenu\n", Session.ScreenText());
		Assert.Equal(gameState.Menu, Play.State.currentGameState);
		Assert.True(GameScript.mainPlanet.activeSelf);
		// The player starts 170 units from the main planet's centre.
		Assert.Equal(150 + 20, Play.Distance(Play.Player.transform.position, GameScript.mainPlanet.transform.position), 2);
	}

	[Fact]
	public void TwitterDoesNothingOffThePhone()
	{
		Play.Menu();
		// The test passes if neither call throws.
		Twitter.Tweet("hello");
		Twitter.TwitterProfile("someone");
	}
}
