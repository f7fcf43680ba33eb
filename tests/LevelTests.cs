/*
 * Builds level pieces through GameScript's static generators and checks their geometry. It covers
 * planet spacing and size, pickup arcs and their fire hazards, creatures by planet type, the theme
 * change at a new sector and the removal of planets left behind. Planets made by hand come from
 * the Planet resource with a fixed size and spin, so the numbers the generators return can be
 * checked against known values. GameScript keeps planets, pickups, creatures and obstacles in
 * static dictionaries by id, which the assertions read directly.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
	/// <summary>
	/// The collider radius is scaled by the planet's size: size 100 with a collider radius of 1.5
	/// gives 150.
	/// </summary>
	static float Radius(PlanetScript p) => p.size * p.sphereCollider.radius;

	/// <summary>
	/// Space between the two surfaces: centres 500 apart with radii 100 and 120 leave 280.
	/// </summary>
	static float Gap(PlanetScript a, PlanetScript b) => Play.Distance(a.transform.position, b.transform.position) - Radius(a) - Radius(b);

	/// <summary>
	/// Puts a planet at (x, 0, 1) with size 100 and a spin of 90; the caller's id and type matter
	/// to AddMonsters below, where id 0 and Yellow planets get no creatures.
	/// </summary>
	static PlanetScript NewPlanet(int id, float x, PlanetType type = PlanetType.Yellow)
	{
		PlanetScript planet = ((GameObject)Object.Instantiate(Resources.Load("Planet"))).GetComponent<PlanetScript>();
		planet.planetId = id;
		planet.planetType = type;
		planet.size = 100;
		planet.rotationSpeed = 90;
		planet.transform.position = new Vector3(x, 0, 1);
		return planet;
	}

	[Fact]
	public void NewGameBuildsFivePlanetsAheadWithArcsOfScrews()
	{
		Play.Run();

		Assert.Equal(gameState.Game, Play.State.currentGameState);
		Assert.True(Play.State.levelReady);
		Assert.StartsWith("screens: HUD\n", Session.ScreenText());
		Assert.Equal("0M", Play.UI.distanceLabel.text);
		List<PlanetScript> chain = GameScript.planets.OrderBy(p => p.Key).Select(p => p.Value).ToList();
		// Six planets in id order: the one under the player plus five ahead of it.
		Assert.Equal(6, chain.Count);
		Assert.Equal(5, chain.Count(p => p.transform.position.x > Play.Player.transform.position.x));
		for (int i = 1; i < chain.Count; i++) {
			// Neighbouring surfaces are at least 280 apart (279.9 allows for float rounding), no
			// radius exceeds 200, and the theme is never Orange.
			Assert.True(Gap(chain[i - 1], chain[i]) >= 279.9f);
			Assert.True(Radius(chain[i]) <= 200);
			Assert.NotEqual(PlanetType.Orange, GameScript.planetTheme);
		}
		// The first five planets each carry an arc, and each arc's first screw scores at least 2.
		foreach (PlanetScript planet in chain.Take(5)) {
			Assert.True(planet.pickupCount > 0);
			Assert.True(GameScript.pickups[planet.pickups[0]].score >= 2);
		}
	}

	[Fact]
	public void PickupsChainIsCutAfterItsLengthAndSpacesItsScrews()
	{
		Play.Menu();
		PlanetScript planet = NewPlanet(0, 0);
		Vector2 landing = Vector2.zero;
		float angle = 55 * Mathf.Deg2Rad;

		// The launch angle is 55 degrees in radians. The chain is expected to end past x 550 but
		// below the arc's highest pickup, to return a landing vector of length 1 and to store the
		// angle on the planet.
		Vector2 end = GameScript.GeneratePickupsChain(1, planet, Vector2.zero, false, angle, 800, false, false, ref landing);

		Assert.True(end.x > 550 && end.y < planet.maxPickupY);
		Assert.Equal(1, landing.magnitude, 3);
		Assert.Equal(angle, planet.optimalJumpAngle);
		// The arc's top is expected between 200 and 240.
		Assert.InRange(planet.maxPickupY, 200, 240);
		List<PickupScript> arc = planet.pickups.Select(id => GameScript.pickups[id]).ToList();
		Assert.Equal(planet.pickupCount, arc.Count);
		Assert.True(arc[0].score >= 2);
		// Each screw lies at least 65 from the one before, and the first at least 78 from the
		// origin; the chain's end lies at least 70 beyond the last screw.
		Vector3 previous = Vector3.zero;
		foreach (PickupScript pickup in arc) {
			Assert.True(Play.Distance(previous, pickup.transform.position) >= (previous.x == 0 && previous.y == 0 ? 78 : 65));
			previous = pickup.transform.position;
		}
		Assert.True(Play.Distance(previous, end) >= 70);
	}

	[Fact]
	public void FireHazardsComeOnlyWithFireArcs()
	{
		Play.Menu();
		Vector2 landing = Vector2.zero;
		// Twenty chains with the seventh argument false add no obstacle at all; twenty with it
		// true, and type 2, are expected to add at least one fire.
		for (int i = 0; i < 20; i++) GameScript.GeneratePickupsChain(1, NewPlanet(1, 0), Vector2.zero, false, 0.9f, 0, false, false, ref landing);
		Assert.Empty(GameScript.obstacles);

		List<PlanetScript> planets = new List<PlanetScript>();
		for (int i = 0; i < 20; i++) {
			planets.Add(NewPlanet(1, 0));
			GameScript.GeneratePickupsChain(2, planets[i], Vector2.zero, false, 0.9f, 0, true, false, ref landing);
		}
		Assert.NotEmpty(GameScript.obstacles);
		// An obstacleId below 0 means that planet got no fire. Each fire that does appear has a
		// real vertical range, speed 3, and stays under the arc's top.
		foreach (PlanetScript planet in planets.Where(p => p.obstacleId >= 0)) {
			UpDownObstacleScript fire = GameScript.obstacles[planet.obstacleId].GetComponent<UpDownObstacleScript>();
			Assert.True(fire.max_y > fire.min_y);
			Assert.Equal(3, fire.speed);
			Assert.True(planet.maxPickupY > fire.max_y);
		}
	}

	[Fact]
	public void NextPlanetKeepsItsDistanceAndSpinsBothWaysOnlyWhenSwitched()
	{
		Play.Menu();
		PlanetScript previous = NewPlanet(1, 0, PlanetType.Orange);
		GameScript.planetTheme = PlanetType.Ice;
		List<PlanetScript> planets = new List<PlanetScript>();
		// Twenty planets from one point and direction after an Orange planet under an Ice theme.
		// Each is expected to keep 280 clear, stay within a radius of 200, spin between 1.3 and
		// 1.8 radians turned into degrees (about 74.5 to 103.1), take the theme's type and get an
		// id of its own.
		for (int i = 0; i < 20; i++) planets.Add(GameScript.GenerateNextPlanet(1, new Vector2(300, 100), new Vector2(1, 0), false, previous));

		foreach (PlanetScript planet in planets) {
			Assert.True(Gap(previous, planet) >= 279.9f);
			Assert.True(Radius(planet) <= 200);
			Assert.InRange(planet.rotationSpeed, 1.3f * Mathf.Rad2Deg, 1.8f * Mathf.Rad2Deg);
			Assert.Equal(PlanetType.Ice, planet.planetType);
		}
		Assert.Equal(planets.Count, planets.Select(p => p.planetId).Distinct().Count());

		// With the fourth argument true, some of twenty more planets spin backwards; the first
		// twenty, made with it false, all sat in the positive range.
		for (int i = 0; i < 20; i++) planets.Add(GameScript.GenerateNextPlanet(1, new Vector2(300, 100), new Vector2(1, 0), true, previous));
		Assert.Contains(planets, p => p.rotationSpeed < 0);
	}

	[Fact]
	public void CreaturesFollowThePlanetType()
	{
		Play.Menu();
		PlanetScript orange = NewPlanet(1, 0, PlanetType.Orange);
		// An Orange planet gets 2 to 4 green creatures that share its spin and circle at its
		// radius; planet id 0 and a Yellow planet get none.
		GameScript.AddMonsters(orange);
		Assert.InRange(orange.monsters.Count, 2, 4);
		foreach (int id in orange.monsters) {
			BunnyScript creature = GameScript.bunnies[id].GetComponent<BunnyScript>();
			Assert.Equal(CreatureType.Green, creature.type);
			Assert.Equal(orange.rotationSpeed, creature.rotationSpeed);
			Assert.Equal(Radius(orange), creature.rotationRadius);
		}

		PlanetScript start = NewPlanet(0, 0, PlanetType.Orange);
		PlanetScript yellow = NewPlanet(2, 0, PlanetType.Yellow);
		GameScript.AddMonsters(start);
		GameScript.AddMonsters(yellow);
		Assert.Empty(start.monsters);
		Assert.Empty(yellow.monsters);
	}

	[Fact]
	public void NewSectorChangesTheTheme()
	{
		Play.Run();
		PlanetScript last = GameScript.planets.Values.OrderBy(p => p.transform.position.x).Last();
		// The last planet is moved to x 7600, past 250 × 30 = 7500, with the player just short of
		// it. Generating then enters sector 1, changes the theme (never to Orange) and again
		// leaves five planets ahead.
		last.transform.position = new Vector3(250 * 30 + 100, 0, 1);
		Play.Player.transform.position = new Vector3(last.transform.position.x - 1, 0, 0);
		PlanetType theme = GameScript.planetTheme;

		Play.Find("GameScript").GetComponent<GameScript>().GenerateNewPlanets();

		Assert.Equal(1, GameScript.previousSector);
		Assert.NotEqual(theme, GameScript.planetTheme);
		Assert.NotEqual(PlanetType.Orange, GameScript.planetTheme);
		Assert.Equal(5, GameScript.planets.Values.Count(p => p.transform.position.x > Play.Player.transform.position.x));
	}

	[Fact]
	public void DeleteOldPlanetsRemovesThemWithWhatTheyCarry()
	{
		Play.Run();
		PlanetScript first = GameScript.planets[1];
		GameObject fire = (GameObject)Object.Instantiate(Resources.Load("FirePlanet"));
		GameScript.obstacles.Add(99, fire);
		first.obstacleId = 99;
		first.planetType = PlanetType.Orange;
		GameScript.AddMonsters(first);
		List<int> pickups = new List<int>(first.pickups);
		List<int> creatures = new List<int>(first.monsters);
		// The player is put 1201 past planet 1, so DeleteOldPlanets removes it with its pickups,
		// its creatures and the fire registered as 99, while planet 0 stays.
		Play.Player.transform.position = new Vector3(first.transform.position.x + 1201, 0, 0);

		Play.Find("GameScript").GetComponent<GameScript>().DeleteOldPlanets();
		// The destroyed objects are expected to compare equal to null once this frame has run.
		Engine.Frame();

		Assert.False(GameScript.planets.ContainsKey(1));
		Assert.True(GameScript.planets.ContainsKey(0));
		Assert.True(first == null && fire == null);
		Assert.DoesNotContain(pickups, id => GameScript.pickups.ContainsKey(id));
		Assert.DoesNotContain(creatures, id => GameScript.bunnies.ContainsKey(id));
		Assert.False(GameScript.obstacles.ContainsKey(99));
	}
}
