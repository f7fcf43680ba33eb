/*
 * Each frame Update does three things: it acts on the GameState flag that asks for the main menu,
 * runs the HUD loot counter during a run, and passes mouse-button edges to Pressed and Released.
 * Released tests the states in a fixed priority order, so the first state that matches takes the
 * tap. The screens switch through ShowScreen, which also resets the pause and goals flags. All
 * shared state lives in GameState.Instance and the static GameScript.player; the UI only reads and
 * sets those flags.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// On the UI camera: the HUD, the screens and the taps that move between them, and the jump input
/// of a run. Buttons act on release; a jump is charged on press and launched on release.
/// </summary>
public class UIScript : MonoBehaviour {
	// Screen pixels per UI unit.
	public float cam_scale;

	public GameObject hud;
	public tk2dTextMesh distanceLabel;
	public tk2dTextMesh pickupsLabel;
	public Transform pauseButton;

	public GameObject mainMenuScreen;
	public Transform playButton;
	public Transform shopButton;
	public Transform settingsButton;

	public PauseScreenScript pauseScreen;

	public GameOverScreenScript gameOverScreen;
	public Transform retryButton;
	public Transform menuButton;

	public SpaceshipScreenScript spaceshipScreen;

	public SettingsScreenScript settingsScreen;
	public Transform creditsButton;
	public Transform backButton;

	public CreditsScript credits;
	public DialogScreenScript dialogScreen;
	public GoalUnlockedNotificationScript goalNotification;

	private GameScript gameScript;
	private DialogScreenAnimationScript gameOverAnimation;

	// The pause screen shows the goals at the end of a run; its buttons then start a new game.
	private bool goalsAfterRun;

	void Awake() {
		// orthographicSize is half the visible height in world units, so the full height spans
		// twice that. For example, a 768-pixel screen with size 5 gives 76.8 pixels per unit.
		cam_scale = Screen.height / (camera.orthographicSize * 2.0f);
		gameScript = GameObject.FindWithTag("GameScript").GetComponent<GameScript>();
		gameOverAnimation = gameOverScreen.GetComponent<DialogScreenAnimationScript>();
		gameOverAnimation.Init(0.0f);
	}

	void Update() {
		GameState state = GameState.Instance;
		PlayerScript player = GameScript.player;

		if (state.showMainMenuScreen) {
			ShowMainMenu();
		}

		if (state.currentGameState == gameState.Game) {
			// The counter counts up to the loot that has reached it.
			if (player.currentPickups < player.currentPickupsToBe) {
				// The counter closes a tenth of the remaining gap each frame, and at least 1. A
				// gap of 250 adds 25, and any gap under 10 adds 1 a frame.
				player.currentPickups += Mathf.Max(1, (player.currentPickupsToBe - player.currentPickups) / 10);
			}
			UpdateUI();
		}

		// A press and a release can both arrive in one frame; the press is always handled first.
		if (Input.GetMouseButtonDown(0)) {
			Pressed();
		}
		if (Input.GetMouseButtonUp(0)) {
			Released();
		}
	}

	/// <summary>
	/// Run input counts only once the level is ready and no pause, death pause or game-over overlay
	/// is up.
	/// </summary>
	bool InRun() {
		GameState state = GameState.Instance;
		return state.currentGameState == gameState.Game && state.levelReady && !state.pauseOn && !state.gameOverOn && !state.deadPauseOn;
	}

	/// <summary>
	/// RaycastAll lets a button be found behind other colliders. Only the collider whose own
	/// transform is the button counts, so a hit on a child collider is a miss.
	/// </summary>
	bool Hit(Transform _button) {
		RaycastHit[] hits = Physics.RaycastAll(camera.ScreenPointToRay(Input.mousePosition));
		foreach (RaycastHit hit in hits) {
			if (hit.collider.transform == _button) {
				return true;
			}
		}
		return false;
	}

	void Pressed() {
		// A press on the pause button charges no jump; its release opens the pause screen.
		if (InRun() && !Hit(pauseButton)) {
			// In flight, a press jumps again at once instead of charging a new jump.
			if (GameScript.player.isFlying) {
				GameScript.player.JumpAgain();
			} else {
				GameScript.player.PrepareForJump();
			}
		}
	}

	/// <summary>
	/// Only the first state that matches takes the tap, so a tap while a dialog is open only closes
	/// the dialog.
	/// </summary>
	void Released() {
		GameState state = GameState.Instance;

		if (state.dialogOn) {
			CloseDialog();
		} else if (state.creditsOn) {
			ShowCredits(false);
		} else if (InRun()) {
			if (Hit(pauseButton)) {
				ShowPauseScreen(true);
			} else {
				GameScript.player.Jump();
			}
		} else if (state.pauseOn) {
			// Taps are ignored while a reward is being claimed. Both buttons act the same way.
			if (!GameState.claimingReward && (Hit(pauseScreen.ResumeButton.transform) || Hit(pauseScreen.ClaimRewardButton.transform))) {
				if (goalsAfterRun) {
					NewGame();
				} else {
					ShowPauseScreen(false);
				}
			}
		} else if (state.gameOverOn) {
			// Game-over taps are ignored while waitTillNextDialogUp is set, and ShowGameOverScreen
			// sets it.
			if (GameState.waitTillNextDialogUp) return;
			if (Hit(retryButton)) {
				ShowGameOverScreen(false);
				NewGame();
			} else if (Hit(menuButton)) {
				ShowGameOverScreen(false);
				// The old level is deleted before the player is moved back to the main planet.
				gameScript.DeleteLevel();
				GameScript.player.MoveToMainPlanet();
				ShowMainMenu();
			}
		} else if (mainMenuScreen.activeSelf) {
			if (Hit(playButton)) {
				NewGame();
			} else if (Hit(shopButton)) {
				ShowScreen(spaceshipScreen.gameObject);
			} else if (Hit(settingsButton)) {
				ShowScreen(settingsScreen.gameObject);
			}
		} else if (spaceshipScreen.gameObject.activeSelf) {
			if (Hit(spaceshipScreen.playButton)) {
				NewGame();
			} else if (Hit(spaceshipScreen.mainMenuButton)) {
				ShowMainMenu();
			}
		} else if (settingsScreen.gameObject.activeSelf) {
			if (Hit(creditsButton)) {
				ShowCredits(true);
			} else if (Hit(backButton)) {
				ShowMainMenu();
			}
		}
	}

	/// <summary>
	/// Shows one of the full screens (or the HUD) and hides the others.
	/// </summary>
	void ShowScreen(GameObject _screen) {
		// The pause screen is always hidden here, so its flags are cleared with it. Passing an
		// object that is none of these screens hides them all.
		GameState state = GameState.Instance;
		state.pauseOn = false;
		state.goalsOn = false;
		state.settingsOn = _screen == settingsScreen.gameObject;

		hud.SetActive(_screen == hud);
		mainMenuScreen.SetActive(_screen == mainMenuScreen);
		pauseScreen.gameObject.SetActive(false);
		spaceshipScreen.gameObject.SetActive(_screen == spaceshipScreen.gameObject);
		settingsScreen.gameObject.SetActive(_screen == settingsScreen.gameObject);
	}

	public void ShowMainMenu() {
		// The flag is cleared first, or Update would call this again every frame.
		GameState.Instance.showMainMenuScreen = false;
		GameState.Instance.currentGameState = gameState.Menu;
		ShowScreen(mainMenuScreen);
	}

	void NewGame() {
		// Only after the player is reset and the level is generated does the state become Game,
		// which starts the HUD counter in Update.
		GameScript.player.Restart();
		GameScript.player.MoveToMainPlanet();
		gameScript.GenerateNewLevel();
		GameState.Instance.currentGameState = gameState.Game;
		// Cleared so the pause buttons resume the run instead of restarting it.
		goalsAfterRun = false;
		ShowScreen(hud);
	}

	/* ---------------------------------------------------------
	 * HUD
	 --------------------------------------------------------- */

	public void UpdateUI() {
		// n0 adds group separators by the current culture, e.g. 1234 shows as "1,234M" under
		// English.
		distanceLabel.text = string.Format("{0:n0}", GameScript.player.currentDistance) + "M";
		pickupsLabel.text = string.Format("{0:n0}", GameScript.player.currentPickups);
	}

	public void ResetDistance() {
		distanceLabel.text = "0M";
	}

	public void ResetPickups() {
		GameScript.player.currentPickups = 0;
		pickupsLabel.text = "0";
	}

	/* ---------------------------------------------------------
	 * End of a run, pause and goals
	 --------------------------------------------------------- */

	void RunEnded() {
		GameState state = GameState.Instance;
		// The best score is taken from the full loot, including pickups the HUD counter has not
		// reached yet.
		if (GameScript.player.currentPickupsToBe > state.bestEverGameScore) {
			state.bestEverGameScore = GameScript.player.currentPickupsToBe;
		}
		state.Save();
	}

	public void ShowGameOverScreen(bool _show) {
		GameState.Instance.gameOverOn = _show;
		if (_show) {
			RunEnded();
			GameState.waitTillNextDialogUp = true;
			gameOverAnimation.SetVisible(true);
		} else {
			gameOverScreen.DialogClosing();
			gameOverAnimation.SetVisible(false);
		}
	}

	void ShowPauseScreen(bool _show) {
		GameState.Instance.pauseOn = _show;
		// Both flags go up and down together with the pause screen.
		GameState.Instance.goalsOn = _show;
		pauseScreen.gameObject.SetActive(_show);
		if (_show) {
			pauseScreen.UpdateGoals();
		}
	}

	/// <summary>
	/// The pause screen in its goals view after a run: completed goals are claimed one after another.
	/// </summary>
	public void ShowGoalsScreen(bool _show) {
		if (_show) {
			RunEnded();
		}
		// Set before the screen opens, so its buttons start a new game.
		goalsAfterRun = _show;
		ShowPauseScreen(_show);
		if (!_show) return;

		GameState state = GameState.Instance;
		// The first pass finds the last completed slot, so the second pass can tell HideGoal which
		// goal is the final one. With active_goals {3, -1, 7} and goals 3 and 7 completed, last is
		// 2 and the calls are HideGoal(0,0,false) and HideGoal(2,1,true). A negative entry is an
		// empty slot, and if none is completed claimingReward is not set.
		int last = -1;
		for (int i = 0; i < state.active_goals.Length; i++) {
			if (state.active_goals[i] >= 0 && GameState.goals[state.active_goals[i]].completed) {
				last = i;
			}
		}
		int order = 0;
		for (int i = 0; i <= last; i++) {
			if (state.active_goals[i] >= 0 && GameState.goals[state.active_goals[i]].completed) {
				GameState.claimingReward = true;
				pauseScreen.HideGoal(i, order, i == last);
				order++;
			}
		}
	}

	/* ---------------------------------------------------------
	 * Credits and dialog
	 --------------------------------------------------------- */

	void ShowCredits(bool _show) {
		GameState.Instance.creditsOn = _show;
		// The credits replace the settings screen, and closing them brings settings back.
		settingsScreen.gameObject.SetActive(!_show);
		credits.gameObject.SetActive(_show);
		if (_show) {
			credits.Init();
			credits.TurnOn();
		} else {
			credits.TurnOff();
		}
	}

	public void ShowDialog(string _message) {
		GameState.Instance.dialogOn = true;
		dialogScreen.gameObject.SetActive(true);
		dialogScreen.SetMessage(_message);
		dialogScreen.SetVisible(true);
	}

	void CloseDialog() {
		dialogScreen.SetVisible(false);
		dialogScreen.gameObject.SetActive(false);
		StartCoroutine(dialogClosed());
	}

	IEnumerator dialogClosed() {
		// dialogOn clears a frame later, so the tap that closes the dialog is not also a tap on the
		// shop.
		yield return null;
		GameState.Instance.dialogOn = false;
	}
}
