/*
 * Plays runs through Session commands (press, release, frames, taps, autojump) and checks the
 * player's jump rules and landings. It also covers scoring with chain and multiplier, the distance
 * figure, falling into the game-over screen, retry and menu, and pause. The player comes from
 * Play.Player, and the level's planets and pickups come from GameScript's static dictionaries.
 * Several cases change fields on the player mid-run, such as the chain, the multiplier or the
 * pickups left to collect, to force one branch.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests
{
	static PlayerScript player => Play.Player;

	/// <summary>
	/// Angle of the player around its orbit centre from atan2, in radians; -π/2 means straight
	/// below the centre.
	/// </summary>
	static float OrbitAngle() => Mathf.Atan2(player.transform.position.y - player.rotationCentre.y, player.transform.position.x - player.rotationCentre.x);

	/// <summary>
	/// Autojumps until the player rests on planet 1, then turns autojump off so the caller controls
	/// the next jumps.
	/// </summary>
	static Session LandOnFirstPlanet()
	{
		Session session = Play.Run().Do("autojump on");
		Play.Until(() => player.currentPlanetId == 1 && !player.isFlying);
		return session.Do("autojump off");
	}

	[Fact]
	public void PressChargesReleaseLaunchesAndOnlyOneJumpAgainInFlight()
	{
		// A 20-frame hold charges and shows the timer disc; releasing then launches along the
		// outward normal from the orbit centre at speed 800.
		Session session = Play.Run().Do("down", "frames 20");
		Assert.True(player.isPreparingToFly);
		Assert.Contains("timerDisc=True", Session.StateText());
		Vector3 normal = (player.transform.position - (Vector3)player.rotationCentre).normalized;

		session.Do("up");
		Assert.True(player.isFlying);
		Assert.Equal(normal.x * 800, player.velocity.x, 1);
		Assert.Equal(normal.y * 800, player.velocity.y, 1);

		// A second press in flight is expected to set x speed to 800/√2 ≈ 565.7. A third press
		// five frames later gives no boost: y speed keeps falling by more than 50.
		session.Do("frames 10", "down", "up");
		Assert.Equal(800 / Mathf.Sqrt(2), player.velocity.x, 1);
		float vy = player.velocity.y;
		session.Do("frames 5", "down", "up");
		Assert.True(player.velocity.y < vy - 50);
	}

	[Fact]
	public void ChargeHeldOverThreeSecondsIsCancelled()
	{
		// The charge still holds at 175 frames and is cancelled by 185, which fits three seconds
		// at 60 frames a second. Releasing afterwards launches nothing.
		Session session = Play.Run().Do("down", "frames 175");
		Assert.True(player.isPreparingToFly);
		session.Do("frames 10");
		Assert.False(player.isPreparingToFly);
		Assert.Contains("timerDisc=False", Session.StateText());
		session.Do("up", "frames 5");
		Assert.False(player.isFlying);
	}

	[Fact]
	public void NoChargeWithinAFifthOfASecondOfLanding()
	{
		// A press right on landing is ignored; 12 frames later (0.2 s at 60 frames a second) a
		// press charges again.
		Session session = Play.Menu().Do("tap playButton");
		Play.Until(() => !player.isFlying);
		session.Do("down");
		Assert.False(player.isPreparingToFly);
		session.Do("up", "frames 12", "down");
		Assert.True(player.isPreparingToFly);
	}

	[Fact]
	public void LandingOnTheNextPlanetCountsAndCollects()
	{
		Session session = LandOnFirstPlanet().Do("frames 60");

		PlanetScript planet = GameScript.planets[1];
		// The player circles 20 beyond the planet's size from its centre and takes over the
		// planet's spin. Score, stash and the pickups still to come agree, and the camera has
		// moved past x 300.
		Assert.Equal(planet.size + 20, Play.Distance(player.transform.position, planet.transform.position), 1);
		Assert.Equal(planet.rotationSpeed, player.rotationSpeed);
		Assert.True(player.score > 0);
		Assert.Equal(player.score, Play.State.pickupsTotalCount);
		Assert.Equal(player.score, player.currentPickupsToBe);
		Assert.Equal(player.score.ToString(), Play.UI.pickupsLabel.text);
		Assert.Equal(player.currentDistance + "M", Play.UI.distanceLabel.text);
		Assert.True(GameScript.MainCamera.transform.position.x > 300);

		// The distance is x in units of 30 and never goes down.
		float distance = player.currentDistance;
		// The distance lies between the player's x/30 and the planet's far edge (centre x plus
		// size plus 20) over 30, both rounded down.
		Assert.InRange(distance, Mathf.FloorToInt(player.transform.position.x / 30), Mathf.FloorToInt((planet.transform.position.x + planet.size + 20) / 30));
		// While orbiting round the back of the planet, x/30 drops more than 5 below the distance,
		// which holds its peak; that peak is also the best-ever distance.
		Play.Until(() => player.transform.position.x < planet.transform.position.x - planet.size);
		Assert.True(player.currentDistance > Mathf.FloorToInt(player.transform.position.x / 30) + 5);
		Assert.Equal(player.currentDistance, Play.State.bestEverDistance);

		session.Do("autojump on");
		// Reaching planet 2 is expected to have generated planet 6 ahead.
		Play.Until(() => player.currentPlanetId == 2);
		Assert.True(GameScript.planets.ContainsKey(6));
	}

	[Fact]
	public void AutojumpKeepsHoppingWhereTheLaunchHoldOutlastsTheTakeOffWindow()
	{
		// A fixed seed of 10; autojump must still carry the player to planet 4.
		Play.Run(seed: 10).Do("autojump on");
		Play.Until(() => player.currentPlanetId == 4);
	}

	[Fact]
	public void CollectedScrewScoresTimesTheMultiplierAndFliesToTheCounter()
	{
		Session session = Play.Run().Do("down", "frames 20", "up");
		// A screw worth 10 is placed on the player as id 999. With multiplier 2 and one pickup
		// left to collect, the next frame scores 20 and starts a chain of 1, and the screw hides
		// while the incoming counter still reads 0.
		PickupScript pickup = ((GameObject)Object.Instantiate(Resources.Load("Pickup"), player.transform.position, Quaternion.identity)).GetComponent<PickupScript>();
		pickup.score = 10;
		GameScript.pickups.Add(999, pickup);
		player.multiplier = 2;
		player.pickupsToCollect = 1;

		session.Do("frames 1");
		Assert.Equal(20, player.score);
		Assert.Equal(20, Play.State.pickupsTotalCount);
		Assert.Equal(1, player.currentChain);
		Assert.Contains("label PickupScorelabel: 1x CHAIN", Session.ScreenText());
		Assert.Contains("label PickupScorelabel: +20", Session.ScreenText());
		Assert.False(pickup.visible);
		Assert.Equal(0, player.currentPickupsToBe);

		// Within 40 frames the screw has reached the counter and is destroyed and unregistered;
		// the label then reaches "20" within 60 more frames.
		session.Do("frames 40");
		Assert.Equal(20, player.currentPickupsToBe);
		Assert.True(pickup == null);
		Assert.False(GameScript.pickups.ContainsKey(999));
		Play.Until(() => Play.UI.pickupsLabel.text == "20", 60);
	}

	[Fact]
	public void MultiplierStepsUpWithTheChainAndDropsWhenItBreaks()
	{
		Session session = Play.Run().Do("autojump on");
		// A chain of 20 with nothing left to collect gives multiplier 2 on landing and a star
		// green of 205/255. With 1000 left, the next landing breaks the chain: chain 0, multiplier
		// 1, green back to 1.
		player.currentChain = 20;
		player.pickupsToCollect = 0;
		Play.Until(() => player.currentPlanetId == 1);
		Assert.Equal(2, player.multiplier);
		Assert.Contains("label PickupScorelabel: 2x MULTIPLIER", Session.ScreenText());
		StarScript star = Engine.Objects.Select(o => o.GetComponent<StarScript>()).First(s => s != null);
		Assert.Equal(205 / 255f, star.GetComponent<SpriteRenderer>().color.g, 3);

		player.pickupsToCollect = 1000;
		Play.Until(() => player.currentPlanetId == 2);
		Assert.Equal(0, player.currentChain);
		Assert.Equal(1, player.multiplier);
		Assert.Equal(1, star.GetComponent<SpriteRenderer>().color.g, 3);
	}

	[Fact]
	public void FallingEndsTheRunAndTheGameOverScreenShowsItsFigures()
	{
		Session session = LandOnFirstPlanet();
		// Waits until the player is within 0.2 rad of straight below the centre, so a short launch
		// heads downward. A press once death is certain leaves y speed negative.
		Play.Until(() => Mathf.Abs(OrbitAngle() + Mathf.PI / 2) < 0.2f);
		session.Do("down", "frames 2", "up");
		Play.Until(() => player.isGoingToDie);
		session.Do("down", "up");
		Assert.True(player.velocity.y < 0);
		Play.Until(() => player.isDead);
		Assert.True(Play.State.deadPauseOn);
		// In the first run, the best figures and the stash equal this run's distance and score.
		Play.Until(() => Play.State.gameOverOn && !GameState.waitTillNextDialogUp);

		string screen = Session.ScreenText();
		Assert.Contains("GameOverScreen", screen);
		Assert.Contains("label DistanceLabel: " + player.currentDistance + "M", screen);
		Assert.Contains("label PickupsCountLabel: " + player.score, screen);
		Assert.Contains("label StatsBestDistance: Best distance: " + player.currentDistance + "M", screen);
		Assert.Contains("label StatsBestLoot: Best loot: " + player.score, screen);
		Assert.Contains("label StatsStash: Stash: " + player.score, screen);
		Assert.Equal(player.score, Play.State.bestEverGameScore);

		// Retry starts a fresh run with score 0 and the six starting planets.
		session.Do("tap retryButton", "frames 30");
		Assert.False(Play.State.gameOverOn);
		Assert.False(player.isDead);
		Assert.True(Play.State.levelReady);
		Assert.Equal(0, player.score);
		Assert.Equal(6, GameScript.planets.Count);
	}

	[Fact]
	public void MenuButtonOfTheGameOverScreenGoesBackToTheMainMenu()
	{
		Session session = Play.Run();
		Play.Fall();
		session.Do("tap menuButton", "frames 30");

		Assert.StartsWith("screens: MainMenu\n", Session.ScreenText());
		Assert.Equal(gameState.Menu, Play.State.currentGameState);
		Assert.Empty(GameScript.pickups);
		// Back at the menu the pickups are cleared and the player sits 170 (150 plus 20) from the
		// main planet's centre.
		Assert.Equal(150 + 20, Play.Distance(player.transform.position, GameScript.mainPlanet.transform.position), 2);
	}

	[Fact]
	public void PauseStopsThePlayerCreaturesAndFireUntilResume()
	{
		Session session = LandOnFirstPlanet();
		// A fire ranging from -300 to 300 and creatures on planet 2 give three moving things.
		// During 60 paused frames and a tap, none of them moves and the tap does not charge; ten
		// frames after Resume all three have moved.
		GameObject fire = (GameObject)Object.Instantiate(Resources.Load("FirePlanet"), new Vector3(900, 0, 1), Quaternion.identity);
		UpDownObstacleScript obstacle = fire.GetComponent<UpDownObstacleScript>();
		obstacle.min_y = -300;
		obstacle.max_y = 300;
		GameScript.planets[2].planetType = PlanetType.Orange;
		GameScript.AddMonsters(GameScript.planets[2]);
		Transform creature = GameScript.bunnies.Values.Last().transform;
		session.Do("frames 5", "tap pauseButton");
		Assert.True(Play.State.pauseOn);
		Assert.Contains("PauseScreen", Session.ScreenText());
		Vector3[] before = { player.transform.position, creature.position, fire.transform.position };

		session.Do("frames 60", "down 100 100", "up 100 100");
		Vector3[] after = { player.transform.position, creature.position, fire.transform.position };
		for (int i = 0; i < 3; i++) Assert.Equal(0, Play.Distance(before[i], after[i]));
		Assert.False(player.isPreparingToFly);

		session.Do("tap ResumeButton", "frames 10");
		Assert.False(Play.State.pauseOn);
		Assert.NotEqual(0, Play.Distance(before[0], player.transform.position));
		Assert.NotEqual(0, Play.Distance(before[1], creature.position));
		Assert.NotEqual(0, Play.Distance(before[2], fire.transform.position));
	}
}
