/*
 * Holds the game's lasting figures and settings and writes them through PlayerPrefs. Awake
 * rebuilds the upgrade and goal tables, then fills them and the counters from saved values. Start
 * then chooses between the intro and the main menu. Player events reach the public counters
 * (jumped, landedOnPlanet and the rest), and Update feeds the run's distance; all of these go
 * through CountGoals, which marks goals done and shows the goal notification. Claiming a goal
 * through replaceCompletedGoal, closing the gaps through defragmentGoals and buying in the shop
 * through UpgradeClicked each refresh their screen and save at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The game's state, on the GameScript object: screen flags, run and best figures, the goals, the
/// upgrades and saving. Instance is set in Awake, which also loads what was saved.
/// </summary>
public class GameState : MonoBehaviour {
	public static GameState Instance;

	/// <summary>
	/// Both purchased and equipped start false and are changed only by UpgradeClicked and Load.
	/// </summary>
	public class Upgrade {
		public upgradeId id;
		public string icon;
		public string description;
		public int price;
		public bool purchased;
		public bool equipped;

		public Upgrade(upgradeId _id, string _icon, string _description, int _price) {
			id = _id;
			icon = _icon;
			description = _description;
			price = _price;
		}
	}

	/// <summary>
	/// The kind of event a goal counts; the five event methods each feed one kind, and Update feeds
	/// Distance.
	/// </summary>
	public enum GoalType {
		Jumps,
		DoubleJumps,
		TripleJumps,
		Landings,
		Deaths,
		Distance
	}

	/// <summary>
	/// A goal counts one kind of event while it is active. Run goals start again from 0 after each
	/// run; the others count across runs.
	/// </summary>
	public class Goal {
		public string description;
		public int iconId;
		public GoalType type;
		public float goalValue;
		public float currentValue;
		public int reward;
		public bool displayCount;
		public bool runGoal;
		public bool completed;
		public bool claimed;

		public Goal(int _iconId, string _description, GoalType _type, float _goalValue, int _reward, bool _runGoal) {
			iconId = _iconId;
			description = _description;
			type = _type;
			goalValue = _goalValue;
			reward = _reward;
			runGoal = _runGoal;
			// Distance goals show no count.
			displayCount = _type != GoalType.Distance;
		}
	}

	/// <summary>
	/// Rebuilt in every Awake and null before it; keyed by upgrade id.
	/// </summary>
	public static Dictionary<upgradeId, Upgrade> upgrades;

	// Keyed by icon id, 1 to 12; active_goals holds these keys.
	public static Dictionary<int, Goal> goals;

	/// <summary>
	/// Static settings; soundOn decides whether PlayClipAtPoint plays anything.
	/// </summary>
	public static bool soundOn = true;
	public static bool musicOn = true;
	public static bool shakeOn = true;
	public static bool lowPerformanceDevice = false;
	public static bool waitTillNextDialogUp;
	public static bool claimingReward;
	/// <summary>
	/// Counts claimed goals, not completed ones: only replaceCompletedGoal increases it, and Load
	/// sets gameFinished when it reaches the number of goals.
	/// </summary>
	public static int completedGoalsCount;
	public static string gameVersion = "1.0";
	public static Color greenGoalColor = new Color(0.45f, 0.85f, 0.3f);

	public bool pauseOn;
	public bool gameOverOn;
	public bool settingsOn;
	public bool dialogOn;
	public bool creditsOn;
	public bool goalsOn;
	public bool deadPauseOn;
	public bool levelReady;
	public gameState currentGameState = gameState.Menu;
	public float totalGameTime;
	public bool introPlayed;
	public bool introJustEnded;
	public bool showMainMenuScreen;
	public bool goalCompleted;
	public bool gameFinished;

	// The stash: screws to spend in the shop.
	public int pickupsTotalCount;
	public int pickupsCollectedInTotal;
	public int bestEverDistance;
	public int bestEverGameScore;

	/// <summary>
	/// Three slots holding goal keys, with -1 for an empty slot; 1, 2 and 3 are also what Load
	/// falls back to when nothing was saved.
	/// </summary>
	public int[] active_goals = new int[] { 1, 2, 3 };

	public string pickupAtlasPath = "Sprites/Pickups/";
	public string planetsAtlasPath = "Sprites/Planets/";
	public string goalIconsAtlasPath = "Sprites/Goals/";

	public Color pickupsColorBlue = new Color(0.4f, 0.75f, 1.0f);
	public Color pickupsColorBlueDark = new Color(0.2f, 0.4f, 0.6f);
	public Color pickupsColorGold = new Color(1.0f, 0.8f, 0.2f);

	public float notificationDuration = 3.0f;

	/// <summary>
	/// Thirteen upgrades; Add throws if two share an id.
	/// </summary>
	static Dictionary<upgradeId, Upgrade> CreateUpgrades() {
		Dictionary<upgradeId, Upgrade> u = new Dictionary<upgradeId, Upgrade>();
		foreach (Upgrade upgrade in new Upgrade[] {
			new Upgrade(upgradeId.FasterJump, "upgrade_jump_01", "Faster jump", 300),
			new Upgrade(upgradeId.EvenFasterJump, "upgrade_jump_02", "Even faster jump", 1000),
			new Upgrade(upgradeId.FastestJump, "upgrade_jump_03", "Fastest jump", 3000),
			new Upgrade(upgradeId.PickupRange2x, "upgrade_magnet_01", "Screw magnet", 500),
			new Upgrade(upgradeId.PickupRange3x, "upgrade_magnet_02", "Super screw magnet", 2000),
			new Upgrade(upgradeId.PickupsMultiplier2x, "upgrade_multiplier_01", "Start with 2x multiplier", 1500),
			new Upgrade(upgradeId.PickupsMultiplier3x, "upgrade_multiplier_02", "Start with 3x multiplier", 5000),
			new Upgrade(upgradeId.TripleJump, "upgrade_triple_jump", "Triple jump", 2500),
			new Upgrade(upgradeId.TrailPrediction, "upgrade_trail", "Jump trail prediction", 800),
			new Upgrade(upgradeId.BikeBaronHead, "upgrade_bikebaron_head", "Bike baron helmet", 200),
			new Upgrade(upgradeId.BikeBaronBody, "upgrade_bikebaron_body", "Bike baron suit", 400),
			new Upgrade(upgradeId.SteampunkHead, "upgrade_steampunk_head", "Steampunk hat", 250),
			new Upgrade(upgradeId.SteampunkBody, "upgrade_steampunk_body", "Steampunk suit", 500)
		}) {
			u.Add(upgrade.id, upgrade);
		}
		return u;
	}

	/// <summary>
	/// Twelve goals keyed by icon id; replaceCompletedGoal picks replacements in this dictionary's
	/// enumeration order.
	/// </summary>
	static Dictionary<int, Goal> CreateGoals() {
		Dictionary<int, Goal> g = new Dictionary<int, Goal>();
		foreach (Goal goal in new Goal[] {
			new Goal(1, "Jump 10 times in one run", GoalType.Jumps, 10, 50, true),
			new Goal(2, "Land on 5 planets in one run", GoalType.Landings, 5, 75, true),
			new Goal(3, "Double jump 3 times", GoalType.DoubleJumps, 3, 100, false),
			new Goal(4, "Fly 100M in one run", GoalType.Distance, 100, 100, true),
			new Goal(5, "Fall 10 times", GoalType.Deaths, 10, 100, false),
			new Goal(6, "Jump 100 times", GoalType.Jumps, 100, 150, false),
			new Goal(7, "Land on 15 planets in one run", GoalType.Landings, 15, 200, true),
			new Goal(8, "Fly 300M in one run", GoalType.Distance, 300, 250, true),
			new Goal(9, "Triple jump 5 times", GoalType.TripleJumps, 5, 300, false),
			new Goal(10, "Land on 100 planets", GoalType.Landings, 100, 400, false),
			new Goal(11, "Fly 600M in one run", GoalType.Distance, 600, 500, true),
			new Goal(12, "Jump 500 times", GoalType.Jumps, 500, 1000, false)
		}) {
			g.Add(goal.iconId, goal);
		}
		return g;
	}

	void Awake() {
		Instance = this;
		upgrades = CreateUpgrades();
		goals = CreateGoals();
		// The tables are built before Load because Load writes saved values into them; all
		// progress comes from prefs, not from an earlier instance.
		Load();
	}

	void Start() {
		GameScript gameScript = GetComponent<GameScript>();
		if (introPlayed) {
			GameScript.EnableGameCameras();
			gameScript.SwapPlanets();
			currentGameState = gameState.Menu;
			showMainMenuScreen = true;
		} else {
			gameScript.PlayIntro();
			// Saving right after the intro starts writes every key, so the prefs are complete from
			// the first session on.
			Save();
		}
	}

	void Update() {
		// Distance goals follow the run's distance; it only grows within a run.
		if (currentGameState == gameState.Game && levelReady && !GameScript.player.isDead) {
			// Distance replaces the count rather than adding to it: at a distance of 120, goal 4
			// with its target of 100 completes.
			CountGoals(GoalType.Distance, GameScript.player.currentDistance);
		}
	}

	static UIScript ui {
		// Looked up on the UI camera at each use rather than stored.
		get { return GameScript.UICamera.GetComponent<UIScript>(); }
	}

	/* ---------------------------------------------------------
	 * Sound and layers
	 --------------------------------------------------------- */

	/// <summary>
	/// Plays the clip once at the position and returns its source, or null when sound is off.
	/// </summary>
	public static AudioSource PlayClipAtPoint(AudioClip _clip, Vector3 _pos, float _pitch = 1.0f, float _volume = 1.0f) {
		// Callers get null when sound is off and must allow for it.
		if (!soundOn) return null;

		GameObject go = new GameObject("One shot audio");
		go.transform.position = _pos;
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = _clip;
		source.pitch = _pitch;
		source.volume = _volume;
		source.Play();
		// The temporary object is destroyed after the clip's length in seconds.
		Destroy(go, _clip.length);
		return source;
	}

	public static void SetLayerRecursively(GameObject _go, int _layer, string _sortingLayerName, int _sortingOrder) {
		// GetComponentsInChildren includes the object itself along with its active children.
		foreach (Transform t in _go.GetComponentsInChildren<Transform>()) {
			t.gameObject.layer = _layer;
			Renderer r = t.GetComponent<Renderer>();
			if (r != null) {
				r.sortingLayerName = _sortingLayerName;
				r.sortingOrder = _sortingOrder;
			}
		}
	}

	/* ---------------------------------------------------------
	 * Goals
	 --------------------------------------------------------- */

	public void jumped() {
		CountGoals(GoalType.Jumps, 1);
	}

	public void doubleJumped() {
		CountGoals(GoalType.DoubleJumps, 1);
	}

	public void tripleJumped() {
		CountGoals(GoalType.TripleJumps, 1);
	}

	public void landedOnPlanet() {
		CountGoals(GoalType.Landings, 1);
	}

	public void died() {
		CountGoals(GoalType.Deaths, 1);
	}

	/// <summary>
	/// Only active goals that are not completed count. Distance goals take the value itself, the
	/// others add it.
	/// </summary>
	void CountGoals(GoalType _type, float _value) {
		for (int i = 0; i < active_goals.Length; i++) {
			// Empty slots (-1) are skipped; goals already completed no longer count.
			if (active_goals[i] < 0) continue;
			Goal goal = goals[active_goals[i]];
			if (goal.completed || goal.type != _type) continue;

			// For an added count, goal 1 at 9 jumps reaches 10 on the next jump and completes,
			// since 10 is at least its target of 10.
			goal.currentValue = _type == GoalType.Distance ? _value : goal.currentValue + _value;
			if (goal.currentValue >= goal.goalValue) {
				goal.completed = true;
				// goalCompleted stays set until defragmentGoals clears it.
				goalCompleted = true;
				ShowGoalNotification(active_goals[i]);
			}
		}
	}

	void ShowGoalNotification(int _goal) {
		GoalUnlockedNotificationScript notification = ui.goalNotification;
		notification.SetGoal(_goal);
		notification.gameObject.SetActive(true);
		// Stopping the running timer first means a second goal completed within 3 seconds keeps
		// the notice up for another full duration.
		StopCoroutine("hideGoalNotification");
		StartCoroutine("hideGoalNotification", notificationDuration);
	}

	IEnumerator hideGoalNotification(float _delay) {
		yield return new WaitForSeconds(_delay);
		ui.goalNotification.gameObject.SetActive(false);
	}

	/// <summary>
	/// At the end of a run, run goals that were not completed start again from 0.
	/// </summary>
	public void resetNonPermGoals() {
		foreach (Goal goal in goals.Values) {
			// Completed run goals keep their value; goal 2 ending a run at 3 landings goes back to
			// 0.
			if (goal.runGoal && !goal.completed) {
				goal.currentValue = 0;
			}
		}
	}

	/// <summary>
	/// Claims the completed goal of the slot: its reward goes to the stash and the slot takes the next
	/// goal that is neither claimed nor active, or none.
	/// </summary>
	public void replaceCompletedGoal(int _slot, bool _last) {
		// Expects the slot to hold a goal key; an empty slot's -1 is not in the table.
		Goal goal = goals[active_goals[_slot]];
		goal.claimed = true;
		pickupsTotalCount += goal.reward;
		completedGoalsCount++;

		// The slot is emptied first, so it stays -1 when no goal is left to take.
		active_goals[_slot] = -1;
		foreach (KeyValuePair<int, Goal> entry in goals) {
			// Takes the first goal that is unclaimed and in no slot: after claiming goal 1 from
			// slots 1, 2 and 3, the slot gets goal 4.
			if (!entry.Value.claimed && System.Array.IndexOf(active_goals, entry.Key) < 0) {
				active_goals[_slot] = entry.Key;
				break;
			}
		}

		ui.pauseScreen.UpdateGoals();
		ui.pauseScreen.ShowGoal(_slot, _last);
		// The claim is saved at once, so the reward cannot be claimed twice across sessions.
		Save();
	}

	/// <summary>
	/// Moves empty slots to the end, taking the new tags along with their goals.
	/// </summary>
	public void defragmentGoals() {
		PauseScreenScript pauseScreen = ui.pauseScreen;
		// Two passes close two gaps at the front: [-1, -1, 5] becomes [-1, 5, -1] and then [5, -1,
		// -1]; the pause screen's new-goal tags shift along each time.
		for (int pass = 0; pass < 2; pass++) {
			if (active_goals[0] < 0 && (active_goals[1] >= 0 || active_goals[2] >= 0)) {
				active_goals[0] = active_goals[1];
				active_goals[1] = active_goals[2];
				active_goals[2] = -1;
				pauseScreen.shiftNewGoalsTags();
			}
		}
		// Closes a gap in the middle: [4, -1, 6] becomes [4, 6, -1], moving the third slot's new
		// tag to the second.
		if (active_goals[1] < 0 && active_goals[2] >= 0) {
			active_goals[1] = active_goals[2];
			active_goals[2] = -1;
			pauseScreen.Goal2NewIcon.gameObject.SetActive(pauseScreen.Goal3NewIcon.gameObject.activeSelf);
			pauseScreen.Goal3NewIcon.gameObject.SetActive(false);
		}

		// Cleared here, after the gaps are closed, rather than when the goal is claimed.
		goalCompleted = false;
		pauseScreen.UpdateGoals();
		Save();
	}

	/* ---------------------------------------------------------
	 * Shop
	 --------------------------------------------------------- */

	/// <summary>
	/// Buys an upgrade the stash can pay for, or toggles one already bought.
	/// </summary>
	public void UpgradeClicked(upgradeId _id) {
		Upgrade upgrade = upgrades[_id];
		SpaceshipScreenScript shop = ui.spaceshipScreen;

		if (!upgrade.purchased) {
			// Without enough screws, a random refusal sound and a dialog play, and nothing changes
			// or is saved.
			if (pickupsTotalCount < upgrade.price) {
				PlayClipAtPoint(Random.value > 0.5f ? shop.noMoney1Sfx : shop.noMoney2Sfx, Vector3.zero);
				ui.ShowDialog("Not enough screws");
				return;
			}
			pickupsTotalCount -= upgrade.price;
			upgrade.purchased = true;
			// A new purchase is equipped at once; later clicks toggle it without cost.
			upgrade.equipped = true;
			PlayClipAtPoint(shop.purchaseSfx, Vector3.zero);
		} else {
			upgrade.equipped = !upgrade.equipped;
		}

		shop.RefreshItems();
		// The shop, the player and the save are all refreshed after any change.
		GameScript.player.RefreshUpgrades();
		Save();
	}

	/* ---------------------------------------------------------
	 * Saving
	 --------------------------------------------------------- */

	public void Save() {
		PlayerPrefs.SetInt("pickupsTotalCount", pickupsTotalCount);
		PlayerPrefs.SetInt("pickupsCollectedInTotal", pickupsCollectedInTotal);
		PlayerPrefs.SetInt("bestEverDistance", bestEverDistance);
		PlayerPrefs.SetInt("bestEverGameScore", bestEverGameScore);
		PlayerPrefs.SetInt("introPlayed", introPlayed ? 1 : 0);
		PlayerPrefs.SetInt("completedGoalsCount", completedGoalsCount);

		for (int i = 0; i < active_goals.Length; i++) {
			// Slots are saved as activeGoal0 to activeGoal2, with -1 for empty.
			PlayerPrefs.SetInt("activeGoal" + i, active_goals[i]);
		}
		foreach (KeyValuePair<int, Goal> entry in goals) {
			// Keys combine the goal key with a suffix, such as goal4Value; booleans are stored as
			// 1 or 0.
			PlayerPrefs.SetFloat("goal" + entry.Key + "Value", entry.Value.currentValue);
			PlayerPrefs.SetInt("goal" + entry.Key + "Completed", entry.Value.completed ? 1 : 0);
			PlayerPrefs.SetInt("goal" + entry.Key + "Claimed", entry.Value.claimed ? 1 : 0);
		}
		foreach (KeyValuePair<upgradeId, Upgrade> entry in upgrades) {
			// The enum concatenates as its name, giving keys such as upgradeFasterJumpPurchased.
			PlayerPrefs.SetInt("upgrade" + entry.Key + "Purchased", entry.Value.purchased ? 1 : 0);
			PlayerPrefs.SetInt("upgrade" + entry.Key + "Equipped", entry.Value.equipped ? 1 : 0);
		}
		PlayerPrefs.Save();
	}

	void Load() {
		pickupsTotalCount = PlayerPrefs.GetInt("pickupsTotalCount", 0);
		pickupsCollectedInTotal = PlayerPrefs.GetInt("pickupsCollectedInTotal", 0);
		bestEverDistance = PlayerPrefs.GetInt("bestEverDistance", 0);
		bestEverGameScore = PlayerPrefs.GetInt("bestEverGameScore", 0);
		introPlayed = PlayerPrefs.GetInt("introPlayed", 0) == 1;
		completedGoalsCount = PlayerPrefs.GetInt("completedGoalsCount", 0);
		// The game counts as finished once all twelve goals have been claimed.
		gameFinished = completedGoalsCount == goals.Count;

		foreach (KeyValuePair<int, Goal> entry in goals) {
			entry.Value.currentValue = PlayerPrefs.GetFloat("goal" + entry.Key + "Value", 0);
			entry.Value.completed = PlayerPrefs.GetInt("goal" + entry.Key + "Completed", 0) == 1;
			entry.Value.claimed = PlayerPrefs.GetInt("goal" + entry.Key + "Claimed", 0) == 1;
		}
		// A goal completed in an earlier session is still waiting to be claimed.
		for (int i = 0; i < active_goals.Length; i++) {
			// The slot's current value serves as the default, so a first start keeps goals 1, 2
			// and 3.
			active_goals[i] = PlayerPrefs.GetInt("activeGoal" + i, active_goals[i]);
			if (active_goals[i] >= 0 && goals[active_goals[i]].completed) goalCompleted = true;
		}
		foreach (KeyValuePair<upgradeId, Upgrade> entry in upgrades) {
			entry.Value.purchased = PlayerPrefs.GetInt("upgrade" + entry.Key + "Purchased", 0) == 1;
			entry.Value.equipped = PlayerPrefs.GetInt("upgrade" + entry.Key + "Equipped", 0) == 1;
		}
	}
}
