/*
 * Runs a game and checks that scenery moves by itself and that short-lived effects appear and
 * vanish. The first test adds creatures to planet 1, including a metal one with a set orbit
 * radius, lets autojump carry the player there and compares positions before and after. The second
 * follows the jump dust, the scream label after a fall, the game-over collectables, a retry, and a
 * fade that requests a level load.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
	[Fact]
	public void BackgroundStarsDebrisAndCreaturesMoveOnTheirOwn()
	{
		Session session = Play.Run();
		PlanetScript planet = GameScript.planets[1];
		planet.planetType = PlanetType.Orange;
		GameScript.AddMonsters(planet);
		Transform creature = GameScript.bunnies.Values.Last().transform;
		BunnyScript metal = ((GameObject)Object.Instantiate(Resources.Load("CreatureOne"), planet.transform.position, Quaternion.identity)).GetComponent<BunnyScript>();
		metal.type = CreatureType.Metal;
		metal.rotationRadius = 50;
		GameScript.mainPlanet.transform.position += new Vector3(0, 0, 1);
		Transform layer = Play.Find("b01").transform;
		Transform star = Play.Find("Star").transform;
		Transform debris = Play.Find("debris0").transform;
		// Two frames pass before the starting positions are recorded.
		session.Do("frames 2");
		Vector3[] before = { layer.localPosition, star.position, debris.localPosition, creature.position };

		session.Do("autojump on");
		// Autojump runs until the player stands on planet 1.
		Play.Until(() => Play.Player.currentPlanetId == 1);
		session.Do("frames 30");

		// The layer scrolls at -0.03 of the camera's x, so a camera at x 500 puts it at -15.
		Assert.Equal(-0.03f * GameScript.MainCamera.transform.position.x, layer.localPosition.x, 1);
		Assert.True(layer.localPosition.x < before[0].x - 5);
		Assert.NotEqual(0, Play.Distance(before[1], star.position));
		Assert.NotEqual(0, Play.Distance(before[2], debris.localPosition));
		Assert.NotEqual(0, Play.Distance(before[3], creature.position));
		float height = Play.Distance(creature.position, planet.transform.position) - planet.size;
		Assert.InRange(height, 0, 100);
		Assert.Equal(0, debris.localPosition.z);

		// A metal creature bobs within a unit either side of its orbit.
		float[] heights = new float[120];
		// Each distance is sampled before the frame that follows it.
		for (int i = 0; i < heights.Length; i++, Engine.Frame()) heights[i] = Play.Distance(metal.transform.position, metal.rotationCentre);
		// Bobbing up to a unit either way gives a spread between 1 and 2.
		Assert.InRange(heights.Max() - heights.Min(), 1, 2.01f);
	}

	[Fact]
	public void EffectsComeAndGo()
	{
		Session session = Play.Run().Do("down", "frames 20", "up", "frames 10", "down", "up");
		GameObject dust = Engine.Objects.Last(o => o.name == "DustParticleSystem");
		// After 61 frames the jump dust has been destroyed.
		session.Do("frames 61");
		Assert.True(dust == null);

		Play.Fall();
		Mesh scream = Play.Find("ScreamLabel").GetComponent<MeshFilter>().mesh;
		Vector3 vertex = scream.vertices[0];
		session.Do("frames 10");
		Assert.NotEqual(0, Play.Distance(vertex, scream.vertices[0]));
		Play.Until(() => Engine.Objects.Any(o => o.name == "StarUI") && Engine.Objects.Any(o => o.name == "PickupCollider"));

		session.Do("tap retryButton", "frames 30");
		// A retry removes the game-over pickup colliders.
		Assert.DoesNotContain(Engine.Objects, o => o.name == "PickupCollider");

		string loaded = null;
		// Records the requested level name in place of loading it.
		Engine.LevelLoadRequested = name => loaded = name;
		Play.Find("Transition").GetComponent<TransitionScript>().Fade(true, 0.5f, "Next");
		session.Do("frames 20");
		// No load is requested partway through the fade; by 40 frames the named level has been
		// requested.
		Assert.Null(loaded);
		session.Do("frames 20");
		Assert.Equal("Next", loaded);
	}
}
