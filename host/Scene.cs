// The engine's part of the start: the game's scene and prefabs, built in code as the engine's saved
// scene would hold them. Reference fields that the scene would assign are filled with blank child
// objects named after the field; art and sounds are blank placeholders.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class Scene
{
	/// <summary>
	/// Set by BuildUI to the UI camera's script; StateText reads the credits position through it.
	/// </summary>
	public static UIScript ui;

	/// <summary>
	/// Names of fields that Fill gives a text mesh even though their type is not tk2dTextMesh and
	/// their name lacks "Label", so a Transform such as price still gets text.
	/// </summary>
	static readonly HashSet<string> labelFields = new HashSet<string> {
		"Goal1Reward", "Goal2Reward", "Goal3Reward", "StatsBestDistance", "StatsBestLoot", "StatsStash",
		"description", "price", "pickupsCountShadow", "GoalDescription", "tapToSkip"
	};

	/// <summary>
	/// Builds a fresh scene with the static state of a fresh program start.
	/// </summary>
	public static void Build(string prefsPath = null, int seed = 0)
	{
		// Statics are reset before any object or component is made, so nothing built below starts
		// from what an earlier Build left behind.
		Engine.Reset();
		ResetStatics(typeof(GameScript).Assembly);
		Engine.Seed(seed);
		Engine.PrefsPath = prefsPath;
		// Prefabs are registered before building, since BuildPlayer already loads
		// DustParticleSystem, which is one of the names registered here.
		RegisterPrefabs();

		Engine.BeginBuild();
		BuildPlayer();

		// GameScript and GameState share one object, because GameState.Start finds the GameScript
		// with GetComponent on its own object.
		GameObject game = Obj("GameScript", null, 0, 0, 0, "GameScript");
		GameScript gameScript = game.AddComponent<GameScript>();
		game.AddComponent<GameState>();
		game.AddComponent<AudioSource>().clip = Engine.PlaceholderClip("introSfx", 20);

		GameObject main = Obj("MainCamera", null, 0, 0, -100, "MainCamera");
		// An orthographic size of 384 is half the view's height, giving 768 units, the height of
		// the 1024 by 768 intro panels.
		main.AddComponent<Camera>().orthographicSize = 384;
		Fill(main.AddComponent<CameraScript>());

		GameObject background = Obj("BackgroundCamera", null, 0, 0, -100, "BackgroundCamera");
		background.AddComponent<Camera>().orthographicSize = 77;
		Fill(background.AddComponent<BackgroundScript>());

		// BuildUI runs before Fill(gameScript) because it sets fpsLabel, and Fill leaves fields
		// that are already set.
		BuildUI(gameScript);
		Fill(gameScript);
		Engine.EndBuild();
	}

	/// <summary>
	/// Snapshot of every settable static field, taken on the first Build only and reused by each
	/// later one.
	/// </summary>
	static Dictionary<FieldInfo, object> initialStatics;

	/// <summary>
	/// Static fields go back to the values a new process gives them: the values are read once, before
	/// the game first runs; collections start again empty.
	/// </summary>
	static void ResetStatics(Assembly assembly)
	{
		if (initialStatics == null) {
			initialStatics = new Dictionary<FieldInfo, object>();
			foreach (Type type in assembly.GetTypes()) {
				if (type.ContainsGenericParameters || type.IsEnum) continue;
				// Running the class constructor first puts the initializer values in place before
				// they are read.
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Const and readonly fields are not recorded, so this loop never assigns them.
					if (!field.IsLiteral && !field.IsInitOnly) initialStatics[field] = field.GetValue(null);
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> entry in initialStatics) {
			object value = entry.Value;
			// Value types and strings are put back as read; any other non-null value becomes a
			// fresh instance of the field's type, so a list that began with items comes back
			// empty, while a field that began null stays null. For example,
			// GameState.greenGoalColor gets its colour back and GameState.goals stays null until
			// Awake.
			if (value != null && !(value is ValueType) && !(value is string)) value = Activator.CreateInstance(entry.Key.FieldType);
			entry.Key.SetValue(null, value);
		}
	}

	static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0, string tag = null)
	{
		GameObject go = new GameObject(name);
		// The tag is set only when one is given, so most objects keep the default tag.
		if (tag != null) go.tag = tag;
		// The parent is set before the position, so the position given is relative to the parent.
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static GameObject WithSprite(GameObject go, float width = 10, float height = 10)
	{
		// The sprite is named after the object and defaults to 10 by 10; the object itself is
		// returned, so calls can be nested.
		go.AddComponent<SpriteRenderer>().sprite = Engine.PlaceholderSprite(go.name, width, height);
		return go;
	}

	static GameObject Label(string name, Transform parent, float x, float y, string text = "")
	{
		GameObject go = Obj(name, parent, x, y);
		// Text defaults to empty, and ScreenText leaves out empty labels, so a blank label stays
		// out of the screen view.
		go.AddComponent<tk2dTextMesh>().text = text;
		return go;
	}

	static Transform Button(string name, Transform parent, float x, float y, float width = 200, float height = 60)
	{
		GameObject go = Obj(name, parent, x, y);
		// Only a collider is added, with no sprite; Session.Tap aims at the collider's centre.
		go.AddComponent<BoxCollider>().size = new Vector3(width, height, 1);
		return go.transform;
	}

	/// <summary>
	/// Fills the script's unset public references with blank children named after the field: labels
	/// get a text mesh, buttons a collider, other objects a sprite.
	/// </summary>
	static void Fill(MonoBehaviour script)
	{
		foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			object value = field.GetValue(script);
			// Fields whose names start with an underscore are skipped, and fields set before the
			// call are kept, so assignments made ahead of Fill survive.
			if (field.Name.StartsWith("_") || value != null) continue;
			Type type = field.FieldType;
			if (type == typeof(AudioClip)) {
				// Clips need no child object; the field simply takes a placeholder.
				field.SetValue(script, Engine.PlaceholderClip(field.Name));
				continue;
			}
			// Fields of any other type stay null.
			if (type != typeof(Transform) && type != typeof(GameObject) && type != typeof(SpriteRenderer) && type != typeof(tk2dTextMesh) && type != typeof(AudioSource) && type != typeof(BoxCollider)) continue;

			// The child is named after the field, and that name is what the tap command looks for.
			GameObject child = Obj(field.Name, script.transform);
			// A text mesh wins over the other choices, so a Transform named scoreLabel gets text
			// and no sprite.
			if (type == typeof(tk2dTextMesh) || field.Name.Contains("Label") || labelFields.Contains(field.Name)) child.AddComponent<tk2dTextMesh>();
			else if (type == typeof(AudioSource)) child.AddComponent<AudioSource>();
			else if (type != typeof(BoxCollider)) WithSprite(child);
			// Both BoxCollider fields and any field whose name ends in Button get a 100 by 40
			// collider, so a GameObject named closeButton has a sprite and can be tapped.
			if (type == typeof(BoxCollider) || field.Name.EndsWith("Button")) child.AddComponent<BoxCollider>().size = new Vector3(100, 40, 1);

			if (type == typeof(GameObject)) field.SetValue(script, child);
			else if (type == typeof(Transform)) field.SetValue(script, child.transform);
			else field.SetValue(script, child.GetComponent(type));
		}
	}

	static void BuildPlayer()
	{
		GameObject player = Obj("Player", null, 0, 0, 0, "Player");
		PlayerScript script = player.AddComponent<PlayerScript>();
		player.AddComponent<AudioSource>();
		// The player's collider has a radius of 20 units.
		script.sphereCollider = player.AddComponent<SphereCollider>();
		script.sphereCollider.radius = 20;

		GameObject character = Obj("character", player.transform);
		Fill(character.AddComponent<PlayerCharacterScript>());
		character.AddComponent<Animator>();
		// The character is assigned before Fill(script) runs, so Fill keeps it and does not make a
		// blank one.
		script.character = character.transform;

		GameObject glow = Obj("glow", player.transform, 0, 0, 0, "Glow");
		WithSprite(glow);

		// The Resources.Load result is cast to GameObject, so it relies on the DustParticleSystem
		// prefab registered earlier.
		script.dustParticleSystem = ((GameObject)Resources.Load("DustParticleSystem")).transform;
		// Fill runs last, so the references set above are not replaced.
		Fill(script);
	}

	static void BuildUI(GameScript gameScript)
	{
		GameObject camera = Obj("UICamera", null, 0, 0, -100, "UICamera");
		camera.AddComponent<Camera>().orthographicSize = 384;
		ui = camera.AddComponent<UIScript>();
		Transform root = camera.transform;

		// NewScreen returns inactive objects, so the HUD and every screen start hidden until the
		// game turns them on.
		GameObject hud = NewScreen("HUD", root);
		ui.hud = hud;
		ui.distanceLabel = Label("distanceLabel", hud.transform, -400, 340).GetComponent<tk2dTextMesh>();
		ui.pickupsLabel = Label("pickupsLabel", hud.transform, -150, 340).GetComponent<tk2dTextMesh>();
		// The FPS label belongs to GameScript but sits in the HUD, so it shows and hides along
		// with it.
		gameScript.fpsLabel = Label("fpsLabel", hud.transform, 400, -360).GetComponent<tk2dTextMesh>();
		// A 60 by 60 button near the top-right corner of the 1024 by 768 view.
		ui.pauseButton = Button("pauseButton", hud.transform, 470, 340, 60, 60);

		GameObject menu = NewScreen("MainMenu", root);
		ui.mainMenuScreen = menu;
		menu.AddComponent<MainMenuScreenScript>();
		ui.playButton = Button("playButton", menu.transform, 0, 0);
		ui.shopButton = Button("shopButton", menu.transform, 0, -100);
		ui.settingsButton = Button("settingsButton", menu.transform, 0, -200);

		GameObject pause = NewScreen("PauseScreen", root);
		ui.pauseScreen = pause.AddComponent<PauseScreenScript>();
		ui.pauseScreen.ResumeButton = Button("ResumeButton", pause.transform, -150, -300).gameObject;
		ui.pauseScreen.ClaimRewardButton = Button("ClaimRewardButton", pause.transform, 150, -300).gameObject;
		// The claim button and the finished label start off; while inactive, the label's text does
		// not appear in ScreenText.
		ui.pauseScreen.ClaimRewardButton.SetActive(false);
		ui.pauseScreen.GameFinished = Label("GameFinished", pause.transform, 0, 100, "All goals completed!");
		ui.pauseScreen.GameFinished.SetActive(false);
		Fill(ui.pauseScreen);

		GameObject gameOver = NewScreen("GameOverScreen", root);
		gameOver.AddComponent<DialogScreenAnimationScript>();
		ui.gameOverScreen = gameOver.AddComponent<GameOverScreenScript>();
		ui.retryButton = Button("retryButton", gameOver.transform, -150, -300);
		ui.menuButton = Button("menuButton", gameOver.transform, 150, -300);
		// The dialog animation and the game-over script share one object, and each is filled
		// separately.
		Fill(gameOver.GetComponent<DialogScreenAnimationScript>());
		Fill(ui.gameOverScreen);

		GameObject shop = NewScreen("SpaceshipScreen", root);
		ui.spaceshipScreen = shop.AddComponent<SpaceshipScreenScript>();
		GameObject computer = Obj("computer", shop.transform);
		ui.spaceshipScreen.computer = WithSprite(computer, 300, 400).transform;
		// The computer's collider is 700 tall, taller than its 400-tall sprite.
		computer.AddComponent<BoxCollider>().size = new Vector3(300, 700, 1);
		// This name is also used by the main menu's play button; Tap picks the first active object
		// with that name, so the screen currently shown decides which button is hit.
		ui.spaceshipScreen.playButton = Button("playButton", shop.transform, 0, -320, 140, 60);
		ui.spaceshipScreen.mainMenuButton = Button("mainMenuButton", shop.transform, 0, -320, 140, 60);
		// The background is a child of the shop's play button, so it moves and hides with it.
		ui.spaceshipScreen.playButtonBackground = WithSprite(Obj("playButtonBackground", ui.spaceshipScreen.playButton), 150, 60).transform;
		ui.spaceshipScreen.upgradesList = Obj("upgradesList", shop.transform).transform;
		Fill(ui.spaceshipScreen);

		GameObject settings = NewScreen("SettingsScreen", root);
		ui.settingsScreen = settings.AddComponent<SettingsScreenScript>();
		ui.creditsButton = Button("creditsButton", settings.transform, 0, -100);
		ui.backButton = Button("backButton", settings.transform, 0, -200);
		Fill(ui.settingsScreen);

		GameObject credits = NewScreen("Credits", root);
		ui.credits = credits.AddComponent<CreditsScript>();
		ui.credits.creditsLabel = Label("creditsLabel", credits.transform, 0, 0,
			"CREDITS\n\nGame design and programming\nArt and animation\nMusic and sound\n\nThank you for playing!").transform;
		Fill(ui.credits);

		GameObject dialog = NewScreen("DialogScreen", root);
		ui.dialogScreen = dialog.AddComponent<DialogScreenScript>();
		Fill(ui.dialogScreen);

		GameObject notification = NewScreen("GoalNotification", root);
		// Unlike other screens, the notification sits 300 units above the centre.
		notification.transform.localPosition = new Vector3(0, 300, 90);
		ui.goalNotification = notification.AddComponent<GoalUnlockedNotificationScript>();
		Fill(ui.goalNotification);

		// Made without NewScreen, so it starts active; ScreenText leaves it out by name.
		GameObject transition = Obj("Transition", root, 0, 0, 10, "Transition");
		transition.AddComponent<tk2dSprite>();
		transition.AddComponent<TransitionScript>();
	}

	static GameObject NewScreen(string name, Transform root)
	{
		// Every screen is a child of the UI camera at depth 90, and ScreenText lists the active
		// children of that camera as screens.
		GameObject go = Obj(name, root, 0, 0, 90);
		go.SetActive(false);
		return go;
	}

	static void RegisterPrefabs()
	{
		Engine.RegisterPrefab("MainPlanet", () => {
			GameObject go = Planet("MainPlanet");
			// With a unit collider and a 2 by 2 sprite, a scale of 150 gives a world radius of 150
			// and a sprite 300 across.
			go.transform.localScale = new Vector3(150, 150, 150);
			MainPlanetScript script = go.AddComponent<MainPlanetScript>();
			script.debris = new Transform[3];
			for (int i = 0; i < 3; i++) {
				// Angles 0, 2.1 and 4.2 radians are about 120 degrees apart; a local radius of 1.3
				// puts the debris about 195 units from the centre at this scale.
				float angle = i * 2.1f;
				script.debris[i] = WithSprite(Obj("debris" + i, go.transform, Mathf.Cos(angle) * 1.3f, Mathf.Sin(angle) * 1.3f), 0.1f, 0.1f).transform;
			}
			return go;
		});
		Engine.RegisterPrefab("Planet", () => Planet("Planet"));
		Engine.RegisterPrefab("Pickup", () => {
			GameObject go = Obj("Pickup", null);
			go.AddComponent<SphereCollider>().radius = 10;
			WithSprite(go);
			go.AddComponent<PickupScript>();
			return go;
		});
		Engine.RegisterPrefab("CreatureOne", () => {
			GameObject go = Obj("CreatureOne", null);
			// A 2 by 2 sprite scaled by 10 makes the creature 20 units across.
			go.transform.localScale = new Vector3(10, 10, 1);
			WithSprite(go, 2, 2);
			go.AddComponent<BunnyScript>();
			return go;
		});
		Engine.RegisterPrefab("FirePlanet", () => {
			GameObject go = Obj("FirePlanet", null);
			SphereCollider collider = go.AddComponent<SphereCollider>();
			// A radius of 30 matches the 60 by 60 sprite.
			collider.radius = 30;
			go.AddComponent<AudioSource>().clip = Engine.PlaceholderClip("fireSfx");
			WithSprite(go, 60, 60);
			GameObject particles = Obj("particles", go.transform);
			particles.AddComponent<ParticleSystem>();
			particles.AddComponent<MeshRenderer>();
			UpDownObstacleScript script = go.AddComponent<UpDownObstacleScript>();
			// The collider is set before Fill, so Fill keeps it.
			script.sphereCollider = collider;
			Fill(script);
			return go;
		});
		Engine.RegisterPrefab("NoJumpSign", () => WithSprite(Obj("NoJumpSign", null)));
		Engine.RegisterPrefab("IntroCamera", () => {
			GameObject go = Obj("IntroCamera", null);
			go.AddComponent<Camera>().orthographicSize = 384;
			IntroCameraScript script = go.AddComponent<IntroCameraScript>();
			script.tapToSkip = Label("tapToSkip", go.transform, 0, -360, "tap to skip").transform;
			BoxCollider collider = script.tapToSkip.gameObject.AddComponent<BoxCollider>();
			// With a centre at -60 and a width of 120, the collider spans local x from -120 to 0,
			// left of the label's origin; Tap presses at that centre.
			collider.center = new Vector3(-60, 0, 0);
			collider.size = new Vector3(120, 30, 1);
			// Depth 10 is set after Label, which places objects at depth 0.
			script.tapToSkip.localPosition = new Vector3(0, -360, 10);
			script.BlackBackground = WithSprite(Obj("BlackBackground", go.transform, 0, 0, 50), 1, 1).transform;
			// A 1 by 1 sprite stretched to 768 tall fills the height of a view with an
			// orthographic size of 384.
			script.BlackBackground.localScale = new Vector3(1, 768, 1);
			return go;
		});
		for (int i = 1; i <= 7; i++) {
			string name = "IntroPanel0" + i;
			// The loop variable is copied, so each factory keeps its own panel number from 1 to 7
			// instead of seeing the value the loop ends on.
			int panel = i;
			Engine.RegisterPrefab(name, () => {
				GameObject go = Obj(name, null, 0, 0, 40);
				WithSprite(go, 1024, 768);
				// Panels 4 to 7 carry their own camera, and Tap uses it for objects under them.
				if (panel >= 4) go.AddComponent<Camera>().orthographicSize = 384;
				if (panel == 4) go.AddComponent<IntroPanel04Script>();
				if (panel == 5) go.AddComponent<IntroPanel05Script>();
				if (panel == 6) go.AddComponent<IntroPanel06Script>();
				if (panel == 7) go.AddComponent<IntroPanel07Script>();
				return go;
			});
		}
		Engine.RegisterPrefab("BestTrail", () => WithSprite(Obj("BestTrail", null)));
		Engine.RegisterPrefab("PickupScorelabel", () => {
			GameObject go = Label("PickupScorelabel", null, 0, 0);
			go.AddComponent<PickupScoreScript>();
			return go;
		});
		Engine.RegisterPrefab("PlayerTrail", () => {
			GameObject go = Obj("PlayerTrail", null);
			go.AddComponent<TrailRenderer>();
			return go;
		});
		Engine.RegisterPrefab("progressDisc", () => {
			GameObject go = Obj("progressDisc", null);
			go.AddComponent<MeshRenderer>();
			go.AddComponent<HealthBar>();
			return go;
		});
		Engine.RegisterPrefab("ScreamLabel", () => {
			GameObject go = Label("ScreamLabel", null, 0, 0);
			go.AddComponent<MeshFilter>();
			go.AddComponent<WiggleTextScript>();
			return go;
		});
		for (int i = 1; i <= 3; i++) {
			// A separate name for each pass, so each of b01 to b03 gets its own name.
			string name = "b0" + i;
			Engine.RegisterPrefab(name, () => WithSprite(Obj(name, null), 200, 150));
		}
		SpritePrefab<StarScript>("Star", 1, 1);
		SpritePrefab<PickupGoalsScript>("PickupGoals");
		ParticlePrefab("GoalsParticleSystem");
		Engine.RegisterPrefab("PickupCollider", () => {
			GameObject go = WithSprite(Obj("PickupCollider", null));
			go.AddComponent<AudioSource>();
			go.AddComponent<Rigidbody>();
			go.AddComponent<SphereCollider>().radius = 1;
			PickupColliderScript script = go.AddComponent<PickupColliderScript>();
			// The shadow is a sprite child, so it follows the collider object.
			script.shadow = WithSprite(Obj("shadow", go.transform));
			return go;
		});
		SpritePrefab<StarUIScript>("StarUI");
		Engine.RegisterPrefab("PlayerCharacter", () => {
			GameObject go = Obj("PlayerCharacter", null);
			Fill(go.AddComponent<PlayerCharacterScript>());
			go.AddComponent<Animator>();
			return go;
		});
		Engine.RegisterPrefab("ShopItem", () => {
			GameObject go = Obj("ShopItem", null);
			go.AddComponent<BoxCollider>().size = new Vector3(280, 20, 1);
			Fill(go.AddComponent<ShopItemScript>());
			return go;
		});
		ParticlePrefab("DustParticleSystem");
	}

	/// <summary>
	/// Registers a prefab made of a blank sprite plus one component of type T.
	/// </summary>
	static void SpritePrefab<T>(string name, float width = 10, float height = 10) where T : Component, new()
	{
		Engine.RegisterPrefab(name, () => {
			GameObject go = WithSprite(Obj(name, null), width, height);
			go.AddComponent<T>();
			return go;
		});
	}

	// Dust that removes itself after one cycle of its particle system.
	static void ParticlePrefab(string name)
	{
		Engine.RegisterPrefab(name, () => {
			GameObject go = Obj(name, null);
			go.AddComponent<ParticleSystem>();
			go.AddComponent<MeshRenderer>();
			go.AddComponent<DustParticleSystemScript>();
			return go;
		});
	}

	static GameObject Planet(string name)
	{
		GameObject go = Obj(name, null);
		// Planets are unit-sized, with a radius of 1 and a 2 by 2 sprite; MainPlanet scales this
		// up, and the plain Planet prefab stays at this size.
		go.AddComponent<SphereCollider>().radius = 1;
		WithSprite(go, 2, 2);
		go.AddComponent<PlanetScript>();
		return go;
	}
}
