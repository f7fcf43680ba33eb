using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in engine is global: one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does and drives it with the host's commands.
/// </summary>
static class Play
{
	public static GameState State => GameState.Instance;
	public static PlayerScript Player => GameScript.player;
	public static UIScript UI => Scene.ui;

	public static Session Start(string prefs = null, int seed = 1) => new Session(prefs, seed);

	public static Session Menu(string prefs = null, int seed = 1) => Start(prefs, seed).Do("key Escape", "frames 5");

	public static Session Run(string prefs = null, int seed = 1) => Menu(prefs, seed).Do("tap playButton", "frames 30");

	public static Session Do(this Session session, params string[] lines)
	{
		foreach (string line in lines) Assert.Equal("", session.Run(line));
		return session;
	}

	/// <summary>
	/// Runs frames until the condition holds, failing after the limit.
	/// </summary>
	public static void Until(System.Func<bool> condition, int limit = 3000)
	{
		for (int i = 0; i < limit && !condition(); i++) Engine.Frame();
		Assert.True(condition(), "condition not reached in " + limit + " frames");
	}

	/// <summary>
	/// Drops the player far below its planet, so the run ends by falling, and waits for the screen
	/// that follows.
	/// </summary>
	public static void Fall()
	{
		Player.transform.position += new Vector3(0, -2000, 0);
		Player.isFlying = true;
		Until(() => State.pauseOn || (State.gameOverOn && !GameState.waitTillNextDialogUp));
	}

	public static GameObject Find(string name) => Engine.Objects.First(o => o.name == name);

	public static float Distance(Vector3 a, Vector3 b) => Vector2.Distance(a, b);
}
