// The start's typed commands: frames, input, taps and the text views of the screen and the state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public class Session
{
	public Session(string prefsPath = null, int seed = 0)
	{
		Scene.Build(prefsPath, seed);
		// Level-load requests print straight to standard output, outside the text that Run
		// returns.
		Engine.LevelLoadRequested = name => Console.WriteLine("load level: " + name);
		// The scene's first frame runs before the first command, as it would on screen.
		Engine.Frame();
	}

	/// <summary>
	/// Runs one command line and returns what it prints (empty for most commands).
	/// </summary>
	public string Run(string line)
	{
		// Everything from '#' to the end of the line is ignored, so commands can carry notes.
		int hash = line.IndexOf('#');
		if (hash >= 0) line = line.Substring(0, hash);
		// A null separator list splits on any whitespace; a blank or note-only line returns empty
		// text.
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return "";

		switch (words[0]) {
			case "frames":
				Engine.Frames(int.Parse(words[1]));
				return "";
			case "key":
				KeyCode key;
				// Key names match without regard to case, so "key escape" gives KeyCode.Escape.
				if (!Enum.TryParse(words[1], true, out key)) return "unknown key: " + words[1] + "\n";
				Engine.KeyDown(key);
				Engine.Frame();
				return "";
			case "down":
			case "up":
			case "move":
				// Coordinates are optional, so "down" on its own presses at the last mouse
				// position. Each input command then runs exactly one frame.
				if (words.Length >= 3) Engine.MoveMouse(Number(words[1]), Number(words[2]));
				if (words[0] == "down") Engine.MouseDown();
				if (words[0] == "up") Engine.MouseUp();
				Engine.Frame();
				return "";
			case "wheel":
				Engine.Wheel(Number(words[1]));
				Engine.Frame();
				return "";
			case "tap":
				return Tap(words[1]);
			case "autojump":
				// Any word other than "on" turns automatic jumping off.
				GameScript.player.autoJump = words[1] == "on";
				return "";
			case "screen":
				return ScreenText();
			case "state":
				return StateText();
			default:
				return "unknown command: " + words[0] + "\n";
		}
	}

	static float Number(string text)
	{
		// The invariant culture always reads "1.5" with a decimal point, whatever the machine's
		// settings.
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Presses on the active object for one frame and releases it the next, at its screen point through
	/// the camera above it, then runs the frame that shows the result.
	/// </summary>
	string Tap(string name)
	{
		// Only the first active object with the name is used, so inactive duplicates never catch a
		// tap.
		GameObject target = Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		if (target == null) return "no active object: " + name + "\n";

		Vector3 point = target.transform.position;
		BoxCollider box = target.GetComponent<BoxCollider>();
		// With a box collider, the tap aims at the collider's centre in world space rather than at
		// the object's origin.
		if (box != null) point = target.transform.TransformPoint(box.center);

		Camera camera = null;
		// Walks up the parents to the nearest camera: pauseButton goes through HUD to the UI
		// camera, and an object under no camera falls back to the main camera.
		for (Transform t = target.transform; t != null && camera == null; t = t.parent) camera = t.GetComponent<Camera>();
		if (camera == null) camera = GameScript.MainCamera.GetComponent<Camera>();

		Vector3 screen = camera.WorldToScreenPoint(point);
		Engine.MoveMouse(screen.x, screen.y);
		Engine.MouseDown();
		Engine.Frame();
		Engine.MouseUp();
		Engine.Frame();
		// The frame that first shows what the tap opened (new screens start in it).
		Engine.Frame();
		return "";
	}

	/// <summary>
	/// Each active screen's name, then every active label's text.
	/// </summary>
	public static string ScreenText()
	{
		StringBuilder text = new StringBuilder();
		List<GameObject> objects = Engine.Objects.Where(o => o.activeInHierarchy).ToList();
		Transform uiCamera = GameScript.UICamera.transform;
		IEnumerable<string> screens = objects
			.Where(o => (o.transform.parent == uiCamera && o.name != "Transition") || (o.transform.parent == null && o.name.StartsWith("Intro")))
			.Select(o => o.name);
		text.Append("screens: ").Append(string.Join(", ", screens)).Append('\n');
		foreach (GameObject o in objects) {
			tk2dTextMesh label = o.GetComponent<tk2dTextMesh>();
			// Labels with empty text are left out, and line breaks are shown as " / " so each
			// label stays on one line.
			if (label != null && label.text != "") text.Append("label ").Append(o.name).Append(": ").Append(label.text.Replace("\n", " / ")).Append('\n');
		}
		return text.ToString();
	}

	public static string StateText()
	{
		GameState s = GameState.Instance;
		PlayerScript p = GameScript.player;
		StringBuilder text = new StringBuilder();
		text.AppendFormat(CultureInfo.InvariantCulture,
			"state: {0} levelReady={1} pauseOn={2} gameOverOn={3} deadPauseOn={4} settingsOn={5} creditsOn={6} dialogOn={7} goalsOn={8}\n",
			s.currentGameState, s.levelReady, s.pauseOn, s.gameOverOn, s.deadPauseOn, s.settingsOn, s.creditsOn, s.dialogOn, s.goalsOn);
		// The credits position appears only while the credits are on.
		if (s.creditsOn) text.AppendFormat(CultureInfo.InvariantCulture, "credits: y={0:F1}\n", Scene.ui.credits.transform.position.y);
		text.AppendFormat(CultureInfo.InvariantCulture,
			"stash: {0} bestDistance: {1} bestLoot: {2} collectedInTotal: {3} introPlayed: {4} introRunning: {6} mainPlanetActive: {5}\n",
			s.pickupsTotalCount, s.bestEverDistance, s.bestEverGameScore, s.pickupsCollectedInTotal, s.introPlayed, GameScript.mainPlanet.activeSelf, GameScript.introCam != null);
		text.AppendFormat(CultureInfo.InvariantCulture,
			"goals: completed {0}/{1} goalCompleted={2} gameFinished={3} claimingReward={4} active: {5}\n",
			GameState.completedGoalsCount, GameState.goals.Count, s.goalCompleted, s.gameFinished, GameState.claimingReward,
			string.Join(", ", s.active_goals.Select(k => k < 0 ? "-" : k + " " + GameState.goals[k].currentValue + "/" + GameState.goals[k].goalValue + (GameState.goals[k].completed ? " done" : ""))));
		text.AppendFormat("upgrades: {0}\n", string.Join(", ", GameState.upgrades.Values.Where(u => u.purchased).Select(u => u.id + (u.equipped ? " equipped" : ""))));
		text.AppendFormat(CultureInfo.InvariantCulture,
			"player: flying={0} preparing={1} dead={2} position=({3:F1}, {4:F1}) orbitCentre=({5:F1}, {6:F1}) orbitRadius={7:F1} optimalAngle={8:F3} planet={9}\n",
			p.isFlying, p.isPreparingToFly, p.isDead, p.transform.position.x, p.transform.position.y, p.rotationCentre.x, p.rotationCentre.y, p.rotationRadius, p.optimalJumpAngle, p.currentPlanetId);
		// The first HealthBar among all objects is used; with none, the timer disc shows false and
		// 0.
		HealthBar disc = Engine.Objects.Select(o => o.GetComponent<HealthBar>()).FirstOrDefault(h => h != null);
		text.AppendFormat(CultureInfo.InvariantCulture,
			"run: distance={0} score={1} chain={2} multiplier={3} pickups={4} pickupsToBe={5} timerDisc={6} charge={7:F2}\n",
			p.currentDistance, p.score, p.currentChain, p.multiplier, p.currentPickups, p.currentPickupsToBe, disc != null && disc.visible, disc != null ? disc.duration : 0);
		text.AppendFormat("counts: planets={0} pickups={1} creatures={2} obstacles={3}\n",
			GameScript.planets.Count, GameScript.pickups.Count, GameScript.bunnies.Count, GameScript.obstacles.Count);
		return text.ToString();
	}
}
