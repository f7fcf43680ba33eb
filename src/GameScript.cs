/*
 * Builds and tears down an endless chain of planets in a 2D jumping game and shows a
 * frames-per-second readout. Awake finds the cameras and player by tag, switches the cameras off
 * and creates the starting planet under key 0. GenerateLevel clears every registry, rebuilds that
 * starting entry and calls GeneratePickupsChain and GenerateNextPlanet, alternating them until
 * five planets lie ahead of the player. Each chain simulates a jump arc, drops pickups and
 * sometimes a moving fire hazard along it, and returns the landing point where the next planet is
 * placed. All spawned objects live in static dictionaries keyed by running id counters, so the
 * static methods and DestroyLevel share that state.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameScript : MonoBehaviour {
	public tk2dTextMesh fpsLabel;
	public float updateInterval = 0.5f;
	/// <summary>
	/// Sum of per-frame rates over the current interval; averaged and reset in Update.
	/// </summary>
	private float accum = 0;
	private int frames = 0;
	/// <summary>
	/// Starts at zero, so the first Update already shows a reading.
	/// </summary>
	private float timeleft;

	public GameObject planet01;
	public float planet01_radius;

	/// <summary>
	/// Registries of spawned objects keyed by id; the starting planet always takes planet key 0,
	/// which DestroyLevel and DeleteOldPlanets spare from destruction.
	/// </summary>
	public static Dictionary<int, PlanetScript> planets = new Dictionary<int, PlanetScript>();
	public static Dictionary<int, PickupScript> pickups = new Dictionary<int, PickupScript>();
	public static Dictionary<int, GameObject> bunnies = new Dictionary<int, GameObject>();
	public static Dictionary<int, GameObject> obstacles = new Dictionary<int, GameObject>();

	/// <summary>
	/// Added to the vertical speed once per simulated step in GeneratePickupsChain, not scaled by
	/// the time step.
	/// </summary>
	public static float gravity = -9.81f;

	public static PlayerScript player;

	/// <summary>
	/// Next free ids for the pickup, creature and obstacle registries; reset whenever a level is
	/// rebuilt.
	/// </summary>
	public static int pickupId = 0;
	public static int bunnyId = 0;
	public static int obstacleId = 0;

	public static GameObject MainCamera;
	public static GameObject BackgroundCamera;
	public static GameObject UICamera;

	public static IntroCameraScript introCam;

	public static GameObject mainPlanet;

	public static PlanetType planetTheme = PlanetType.Yellow;
	/// <summary>
	/// Last sector index seen by GenerateNewPlanets; a change triggers a new planet theme.
	/// </summary>
	public static int previousSector = 0;

	public static AudioSource _audio;

	void Awake() {
		Application.targetFrameRate = 60;
		Debug.Log("screen res: " + Screen.width + ", " + Screen.height);
		MainCamera = GameObject.FindWithTag("MainCamera");
		BackgroundCamera = GameObject.FindWithTag("BackgroundCamera");
		UICamera = GameObject.FindWithTag("UICamera");
		player = GameObject.FindWithTag("Player").GetComponent<PlayerScript>();
		// The cameras stay off until EnableGameCameras, leaving room for the intro camera.
		MainCamera.SetActive(false);
		BackgroundCamera.SetActive(false);
		UICamera.SetActive(false);

		// Pixels per world unit for the orthographic main camera; both scales are only logged.
		float cam_scale = Screen.height / (MainCamera.GetComponent<Camera>().orthographicSize * 2.0f);
		
		float planet_scale = (Screen.height/768.0f) / cam_scale;

		Debug.Log("cam_scale: " + cam_scale + " planet scale: " + planet_scale);

		mainPlanet = Instantiate(Resources.Load("MainPlanet")) as GameObject;
		mainPlanet.transform.position = new Vector3(-228,-40,0);
		// The starting planet's size is its x scale, matching how GenerateNextPlanet stores size
		// as a scale factor.
		mainPlanet.GetComponent<PlanetScript>().size = mainPlanet.transform.localScale.x;
		mainPlanet.SetActive(false);
		// Key 0 marks the planet that level teardown must keep.
		planets.Add(0, mainPlanet.GetComponent<PlanetScript>());

		_audio = audio;
	}
	
	/// <summary>
	/// The integer Random.Range excludes its upper bound, so every enum value is equally likely.
	/// </summary>
	public static T GetRandomEnum<T>() {
		System.Array v = System.Enum.GetValues(typeof(T));
		return (T)v.GetValue(Random.Range(0, v.Length));
	}

	public static void PlayIntroSfx() {
		_audio.Play();
	}

	public void PlayIntro() {
		// Runs only while no intro camera exists, so repeated calls start the intro once.
		if (introCam == null) {
			GameState.Instance.introPlayed = true;
			
			MainCamera.SetActive(false);
			BackgroundCamera.SetActive(false);
			UICamera.SetActive(false);

			player.audio.Stop();
			player.character.gameObject.SetActive(false);
			GameObject g = Instantiate(Resources.Load("IntroCamera")) as GameObject;
			introCam = g.GetComponent<IntroCameraScript>();
			introCam.StartAnim();
		}
	}

	public static void EndIntro() {
		_audio.Stop();
	}

	public void SwapPlanets() {
		mainPlanet.SetActive(true);
		player.character.gameObject.SetActive(true);
		player.MoveToMainPlanet();
	}

	public static void EnableGameCameras() {
		MainCamera.SetActive(true);
		BackgroundCamera.SetActive(true);
		UICamera.SetActive(true);		
	}

	/// <summary>
	/// Empties the object tagged "Prefabs": every descendant is destroyed, and the root survives
	/// because IsChildOf is true for the object itself.
	/// </summary>
	public void Start() {
		GameObject go = GameObject.FindWithTag("Prefabs");
		if (go != null) {
			Transform[] allChildren = go.GetComponentsInChildren<Transform>();
			foreach (Transform child in allChildren) {
				if (!go.transform.IsChildOf(child.transform)) {
					Destroy(child.gameObject);
				}
			}
			go.SetActive(false);
		}
		Debug.Log("GameScript START");
		GameState.Instance.levelReady = false;
		GameObject.FindWithTag("Player").SetActive(true);
		pickupId = 0;
		bunnyId = 0;
		obstacleId = 0;
	}

	public void GenerateNewLevel() {
		GameState.Instance.levelReady = false;
		// levelReady stays false for the whole rebuild and turns true only after it finishes.
		GenerateLevel();
		GameState.Instance.levelReady = true;
	}

	public void DeleteLevel() {
		GameState.Instance.levelReady = false;
		DestroyLevel();
	}

	void Update() {
		GameState.Instance.totalGameTime += Time.deltaTime;

		timeleft -= Time.deltaTime;
		// Adds this frame's rate scaled by timeScale; for example 30 frames of 1/60 s at timeScale
		// 1 sum to 1800, giving 60 FPS.
		accum += Time.timeScale / Time.deltaTime;
		++frames;

		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 )
		{
			// display two fractional digits (f2 format)
			float fps = accum / frames;
			string format = string.Format("{0:F2} FPS",fps);
			fpsLabel.text = format;

			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}

	/// <summary>
	/// Destroys every registered pickup, creature, obstacle and planet except key 0, and empties
	/// all four dictionaries, so the caller must re-add the starting planet.
	/// </summary>
	void DestroyLevel() {
		foreach(KeyValuePair<int, PickupScript> ob in pickups) {
			Destroy(ob.Value.gameObject);
		}

		pickups.Clear();

		foreach(KeyValuePair<int, PlanetScript> ob in planets) {
			// Key 0 is the starting planet, which is reused rather than destroyed.
			if (ob.Key > 0) {
				Destroy(ob.Value.gameObject);
			}
		}

		planets.Clear();

		foreach(KeyValuePair<int, GameObject> ob in bunnies) {
			Destroy(ob.Value);
		}
		bunnies.Clear();

		foreach(KeyValuePair<int, GameObject> ob in obstacles) {
			Destroy(ob.Value);
		}
		obstacles.Clear();
	}
	
	/// <summary>
	/// Simulates a jump launched at _angle with speed 800, places pickups along the arc between its
	/// start and a chosen landing point, writes the heading at landing into _landingVector, and
	/// returns the landing point for GenerateNextPlanet.
	/// </summary>
	public static Vector2 GeneratePickupsChain(float intensity, PlanetScript _planet, Vector2 _startPos, bool _offsetStartPos, float _angle, float _minLength, bool _generateFireBall, bool _downtime, ref Vector2 _landingVector) {

		// Always true here, so only the other conditions decide whether a fire hazard is added.
		bool addedUpDownFireBall = true;
		float landingHeading = 0;

		float angle = _angle;
		Vector2 vel_dir = new Vector2( Mathf.Cos(angle), Mathf.Sin(angle) );
		Vector2 vel = vel_dir * 800;
		
		Vector2 pos;

		if (_offsetStartPos) {
			// With _offsetStartPos the arc starts on the planet's surface along the launch
			// direction, pushed out by the player's scaled radius.
			Vector2 normalizedLandingTransform = vel_dir * _planet.size * _planet.sphereCollider.radius;
			float playerRadius = player.sphereCollider.radius * player.transform.localScale.x;
			Vector2 playerOffsetInTrajectory = vel_dir * playerRadius;
			pos = new Vector2(_startPos.x + normalizedLandingTransform.x + playerOffsetInTrajectory.x, _startPos.y + normalizedLandingTransform.y + playerOffsetInTrajectory.y);
		}
		else {
			pos = new Vector2(_startPos.x, _startPos.y);
		}

		float timeStep = 0.01f;

		// Trajectory samples: position, length of each step and cumulative path length up to each
		// point.
		Vector2[] poss = new Vector2[1024];
		float[] dss = new float[1024];
		float[] tss = new float[1024];

		int pointCount = 0;

		poss[0] = pos;
		dss[0] = 0;
		tss[0] = 0;

		int i = 1;
		// Steps until the arc is 500 units above or below its start.
		while (Mathf.Abs(poss[i-1].y - poss[0].y) < 500) {
			float dx = vel.x * timeStep;
			float dy = vel.y * timeStep;
			vel.y = vel.y + gravity;

			poss[i] = new Vector2(poss[i-1].x + dx, poss[i-1].y + dy);

			dss[i] = Mathf.Sqrt(dx * dx + dy * dy);
			tss[i] = tss[i-1] + dss[i];

			i++;
		}
		pointCount = i;

		// Target arc length: random 280 to 1300; chains with a fire hazard start at
		// 600+100*intensity (at most 900), and _minLength raises the floor.
		float minLength = Random.Range(280.0f, 1300.0f);
		if (_generateFireBall == true && _downtime == false) {
			float fireMinLength = Mathf.Clamp(600+100*intensity, 0, 900);
			minLength = Random.Range(fireMinLength, 1300);
		}
		minLength = Mathf.Clamp(minLength, _minLength, 1300);
		int landingIndex = 0;
		for (; landingIndex < pointCount; landingIndex++) {
			// Landing is the first point past the target length plus the planet's size, or more
			// than 450 units vertically from the start, whichever comes first.
			if (tss[landingIndex] > minLength+_planet.size || Mathf.Abs(poss[landingIndex].y - poss[0].y) > 450) {
				break;
			}
		}

		float planetMaxPickupY = float.NegativeInfinity;
		for (int j = 0; j < pointCount; j++) {
			if (poss[j].y > planetMaxPickupY) {
				planetMaxPickupY = poss[j].y;
			}
		}
		_planet.maxPickupY = planetMaxPickupY;
		// Both bounds begin at the arc's peak; a fire hazard later widens them.
		_planet.minPickupY = planetMaxPickupY;


		// Atan2 takes (dx, dy), so the heading is measured from the +y axis; the sin/cos pair
		// below undoes that convention after a random tilt of up to 30 degrees.
		landingHeading = Mathf.Atan2((poss[landingIndex].x - poss[landingIndex - 1].x), (poss[landingIndex].y - poss[landingIndex - 1].y));
		float landingAngle = Random.Range(-30.0f, 30.0f) * Mathf.Deg2Rad;
		landingHeading += landingAngle;

		Vector2 landingDir = new Vector2(Mathf.Sin(landingHeading), Mathf.Cos(landingHeading));
		landingDir.Normalize();
		_landingVector = landingDir;

		int pickupsBeginning = 0;
		int pickupsEnd = landingIndex;

		float pickupSpacing = 0;

		// Skips the first 80 units of path so no pickup sits at the launch point.
		while(pickupSpacing < 80) {
			pickupSpacing = tss[++pickupsBeginning];
		}
		pickupSpacing = 0;
		// Walks back from the landing point until 80 units are covered, keeping pickups off the
		// landing area.
		while(pickupSpacing < 80) {
			pickupSpacing += dss[pickupsEnd--];
		}

		int pickupCount = Random.Range(10, 30);
		// Empty slots at the chain's start. With k = floor(intensity) clamped to 1..3 this draws
		// from k-1 to k+1; intensity 1 gives 0 to 3. A 10% chance clears it, and downtime chains
		// use 0 to k instead.
		int downtime = Random.Range(Mathf.Clamp(Mathf.FloorToInt(intensity), 1, 3)-1, 3 + Mathf.Clamp(Mathf.FloorToInt(intensity), 1, 3));

		if (Random.value > 0.9f) {
			downtime = 0;
		}

		if (_downtime == true) {
			downtime = Random.Range(0, 1 + Mathf.Clamp(Mathf.FloorToInt(intensity), 1, 3));
		}

		float totalDist = tss[pickupsEnd] - tss[pickupsBeginning];
		pickupCount += downtime;

		// Drops pickups until their spacing is at least 70; for example 15 pickups over 700 units
		// shrink to 11.
		while(pickupCount > 0 && (totalDist / (pickupCount-1)) < 70) {
			pickupCount--;
		}

		if ( ((pickupCount-downtime) <= 0)) {
			downtime = 0;
		}
		// Continuing the example with 3 empty slots: 11 becomes 8 loop passes, 3 of them skipped,
		// so 5 pickups spawn.
		pickupCount -= downtime;

		// make sure there is still some pickups
		if (downtime + 2 >= pickupCount) {
			// Keeps at least three slots beyond the empty ones when there are enough.
			downtime = Mathf.Clamp(pickupCount - 3, 0, 100);
		}

		pickupSpacing = 70;
		pos = new Vector2(_startPos.x, _startPos.y);

		int spawnedCount = 0;
		int skippedSlots = 0;
		while(pickupCount-- > 0 && pickupsBeginning < pickupsEnd) {
			pickupSpacing = 0;
			// Each slot is at least 70 units of path after the previous one.
			while(pickupSpacing < 70) {
				pickupSpacing += dss[++pickupsBeginning];
			}

			// The first downtime slots stay empty, and so do slots that run past the end marker.
			if (pickupsBeginning >= pickupsEnd || skippedSlots < downtime) {
				skippedSlots++;
				continue;
			}
			GameObject g = Instantiate(Resources.Load("Pickup")) as GameObject;
			PickupScript pc = g.GetComponent<PickupScript>();
			pc.pickupId = pickupId;

			// The first spawned pickup draws from 0.85 upward, so it scores 2 or 10; in downtime
			// chains 80% of pickups are forced to score 10.
			float pickupRandomType = Random.Range((spawnedCount > 0) ? 0.0f : 0.85f, 1.0f);
			if (_downtime == true) {
				if (Random.value < 0.8f) {
					pickupRandomType = 1;
				}
			}

			if ( pickupRandomType > 0.90f) {
				pc.score = 10;
				pc.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(GameState.Instance.pickupAtlasPath + "pickup_screw_gold4");
			}
			else if ( pickupRandomType > 0.70f) {
				pc.score = 2;
				pc.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(GameState.Instance.pickupAtlasPath + "pickup_cog_01");
			}
			else {
				pc.score = 1;
			}

			float angle2 = -Mathf.PI;
			Vector3 Direction = new Vector3(pos.x - poss[pickupsBeginning].x, pos.y - poss[pickupsBeginning].y, 0);
			Direction.Normalize();
			// Rotating by -pi reverses the vector from this point back to the previous one, so
			// each pickup faces along the chain.
			Vector2 rotatedDir = new Vector2(Direction.x * Mathf.Cos(angle2) - Direction.y * Mathf.Sin(angle2), Direction.x * Mathf.Sin(angle2) + Direction.y * Mathf.Cos(angle2));
			float angle3 = Mathf.Atan2(rotatedDir.y, rotatedDir.x);
			pc._trans.position = new Vector3(poss[pickupsBeginning].x, poss[pickupsBeginning].y, 0);
			pc._trans.rotation = Quaternion.AngleAxis(Mathf.Rad2Deg * angle3, Vector3.forward);

			// The next pickup's facing is measured from this one.
			pos = new Vector2(poss[pickupsBeginning].x, poss[pickupsBeginning].y);
			spawnedCount++;
			pickups.Add(pickupId,pc);
			_planet.pickups.Add(pickupId);
			pickupId++;
		}

		_planet.pickupCount = spawnedCount;
		_planet.optimalJumpAngle = _angle;

		float planetRadius = _planet.size * _planet.sphereCollider.radius;

		// 5% chance of a ring of pickups around a creature-free planet other than the starting
		// one.
		if (_planet.planetId > 0 && _planet.monsters.Count == 0 && Random.Range(0, 1.0f) < 0.05f) {
			// Always even; a size of 2.5 gives ceil(0.2)*2 = 2 pickups.
			int orbitalPickupsCount = Mathf.CeilToInt(_planet.size * 0.08f) * 2;
			for (int j = 0; j < orbitalPickupsCount; j++) {
				float angle2 = (Mathf.PI * 2 / orbitalPickupsCount) * j;
				Vector2 dir2 = new Vector2(Mathf.Cos(angle2), Mathf.Sin(angle2));
				GameObject g = Instantiate(Resources.Load("Pickup")) as GameObject;
				PickupScript pc = g.GetComponent<PickupScript>();
				pc.pickupId = pickupId;

				float pickupRandomType = Random.Range(0.0f, 1.0f);
				if ( pickupRandomType > 0.90f) {
					pc.score = 10;
					pc.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(GameState.Instance.pickupAtlasPath + "pickup_screw_gold4");
				}
				else if ( pickupRandomType > 0.70f) {
					pc.score = 2;
					pc.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(GameState.Instance.pickupAtlasPath + "pickup_cog_01");
				}
				else {
					pc.score = 1;
				}

				// Ring radius is the planet's world radius plus 45, evenly spaced by angle2.
				pc.transform.position = new Vector3(_planet.transform.position.x + dir2.x * (planetRadius + 45), _planet.transform.position.y + dir2.y * (planetRadius + 45), 0);
				// Turns each pickup tangent to the ring.
				pc.transform.rotation = Quaternion.AngleAxis(Mathf.Rad2Deg * (-angle2 - Mathf.PI * 0.5f), Vector3.forward);
				pickups.Add(pickupId, g.GetComponent<PickupScript>());
				_planet.pickups.Add(pickupId);
				pickupId++;
			}
		}

	// Fire hazards appear only on chains that request them, never in downtime and never from the
	// starting planet.
	if (_planet.planetId > 0 && addedUpDownFireBall == true && _generateFireBall == true && _downtime == false) {
		float width = Vector2.Distance(_startPos, poss[landingIndex]);
		if (width > 800 && Random.value > 0.5f) {
			// The hazard's range spans the lowest and highest of the start, landing point and arc
			// peak.
			float prevY = Mathf.Min( new float[] {_startPos.y, poss[landingIndex].y, _planet.maxPickupY} );
			float nextY = Mathf.Max( new float[] {_startPos.y, poss[landingIndex].y, _planet.maxPickupY} );

			float firesize = 150;
			// Centred midway horizontally between start and landing and midway across that
			// vertical range.
			Vector2 hazardStartPos = new Vector2(_startPos.x + ((poss[landingIndex].x - _startPos.x)/2), prevY + (nextY - prevY)/2);
			GameObject upDown = Instantiate(Resources.Load("FirePlanet"), new Vector3(hazardStartPos.x, hazardStartPos.y, _planet.transform.position.z), Quaternion.identity) as GameObject;
			UpDownObstacleScript upDownObstacle = upDown.GetComponent<UpDownObstacleScript>();
			upDownObstacle.obstacleId = obstacleId;

			// Travel runs from one fire size below the range to three above it; speed grows with
			// intensity within 1.5 to 4, and scale varies from 0.8 to 1.2.
			upDownObstacle.max_y = nextY + 3.0f * firesize;
			upDownObstacle.min_y = prevY - firesize;
			upDownObstacle.speed = Mathf.Clamp(1.5f * intensity, 1.5f, 4);
			upDownObstacle.transform.localScale = upDownObstacle.transform.localScale * (Random.value*0.4f + 0.8f);

			// The planet's pickup height bounds are widened to cover the hazard's travel.
			_planet.maxPickupY = upDownObstacle.max_y + 0.5f*firesize;
			_planet.minPickupY = upDownObstacle.min_y;
			
			obstacles.Add(obstacleId, upDown);
			_planet.obstacleId = obstacleId;
			obstacleId++;
		}
	}

		return poss[landingIndex];
	}

	/// <summary>
	/// Picks one of four sprites per planet type from the variation quartile (below 0.25, 0.5,
	/// 0.75, else the fourth); Orange has a single sprite and other types get no sprite here.
	/// </summary>
	public static void SetPlanetSprite(SpriteRenderer _planetSprite, PlanetType _planetType, float m_planet_variation) {
		if (_planetType == PlanetType.Metal) {
			if(m_planet_variation < 0.25f) {
				_planetSprite.sprite = Resources.Load<Sprite>(GameState.Instance.planetsAtlasPath + "planet_metal_01");
			} else if(m_planet_variation < 0.5f) {
				_planetSprite.sprite = Resources.Load<Sprite>(GameState.Instance.planetsAtlasPath + "planet_metal_02");
			} else if(m_planet_variation < 0.75f) {
				_planetSprite.sprite = Resources.Load<Sprite>(GameState.Instance.planetsAtlasPath + "planet_metal_03");
			} else {
				_planetSprite.sprite = Resources.Load<Sprite>(GameState.Instance.planetsAtlasPath + "planet_metal_04");
			}
		} else if (_planetType == PlanetType.Yellow) {
			if(m_planet_variation < 0.25f) {
				_planetSprite.sprite = Resources.Load<Sprite>(GameState.Instance.planetsAtlasPath + "planet_yellow_01");
			} else if(m_planet_variation < 0.5f) {
				_planetSprite.sprite = Resources.Load<Sprite>(GameState.Instance.planetsAtlasPath + "planet_yellow_02");
			} else if(m_planet_variation < 0.75f) {
				_planetSprite.sprite = Resources.Load<Sprite>(GameState.Instance.planetsAtlasPath + "planet_yellow_03");
			} else {
				_planetSprite.sprite = Resources.Load<Sprite>(GameState.Instance.planetsAtlasPath + "planet_yellow_04");
			}
		} else if (_planetType == PlanetType.Lava) {
			if(m_planet_variation < 0.25f) {
				_planetSprite.sprite = Resources.Load<Sprite>(GameState.Instance.planetsAtlasPath + "planet_hot_01");
			} else if(m_planet_variation < 0.5f) {
				_planetSprite.sprite = Resources.Load<Sprite>(GameState.Instance.planetsAtlasPath + "planet_hot_02");
			} else if(m_planet_variation < 0.75f) {
				_planetSprite.sprite = Resources.Load<Sprite>(GameState.Instance.planetsAtlasPath + "planet_hot_03");
			} else {
				_planetSprite.sprite = Resources.Load<Sprite>(GameState.Instance.planetsAtlasPath + "planet_hot_04");
			}
		} else if (_planetType == PlanetType.Ice) {
			if(m_planet_variation < 0.25f) {
				_planetSprite.sprite = Resources.Load<Sprite>(GameState.Instance.planetsAtlasPath + "planet_ice_01");
			} else if(m_planet_variation < 0.5f) {
				_planetSprite.sprite = Resources.Load<Sprite>(GameState.Instance.planetsAtlasPath + "planet_ice_02");
			} else if(m_planet_variation < 0.75f) {
				_planetSprite.sprite = Resources.Load<Sprite>(GameState.Instance.planetsAtlasPath + "planet_ice_03");
			} else {
				_planetSprite.sprite = Resources.Load<Sprite>(GameState.Instance.planetsAtlasPath + "planet_ice_04");
			}
		} else if (_planetType == PlanetType.Orange) {
			_planetSprite.sprite = Resources.Load<Sprite>(GameState.Instance.planetsAtlasPath + "planet_orange_01");
		}
	}

	/// <summary>
	/// Creates the planet that the previous chain lands on, with its centre along the landing
	/// direction from the landing point so the landing point lies on its surface, then sets
	/// rotation, sprite, creatures and an occasional sign, and registers it.
	/// </summary>
	public static PlanetScript GenerateNextPlanet(float intensity, Vector2 _startPos, Vector2 _landingVector, bool _switchRotation, PlanetScript _previousPlanet) {

		GameObject p = Instantiate(Resources.Load("Planet")) as GameObject;
		PlanetScript m_planet = p.GetComponent<PlanetScript>();
		int newId = 0;
		// Takes the smallest unused key; key 0 is held by the starting planet.
		while(planets.ContainsKey(newId)) {
			newId++;
		}
		m_planet.planetId = newId;

		// 10% chance of an Orange planet, never right after another Orange one.
		if (Random.value < 0.1f && _previousPlanet.planetType != PlanetType.Orange) {
			m_planet.planetType = PlanetType.Orange;
		}
		else {
			m_planet.planetType = planetTheme;
		}

		float minSize = 60.0f;
		if (m_planet.planetType == PlanetType.Lava) {
			minSize = 90.0f;
		}

		// World radius in units; Lava planets are at least 90.
		float size = Random.Range(minSize, 200.0f);

		float newSize = 0.0f;
		Vector2 landingPos = _landingVector;
		landingPos.Normalize();
		Vector2 newPlanetPos = Vector2.zero;

		float multi = 1.0f;

		// Shrinks the radius in 2% steps until the gap to the previous planet, centre distance
		// minus both sizes, reaches 280; the centre moves with the radius.
		while(newSize == 0.0f) {
			newSize = size * multi;
			newPlanetPos = _startPos + newSize * landingPos;

			float dx = newPlanetPos.x - _previousPlanet.transform.position.x;
			float dy = newPlanetPos.y - _previousPlanet.transform.position.y;
			float distanceBetweenPlanets = Mathf.Sqrt ((dx * dx) + (dy * dy)) - _previousPlanet.size - newSize;

			// minimum distance we will accept
			if(distanceBetweenPlanets < 280.0f) {
				newSize = 0.0f;
				multi = multi - 0.02f; // reduce size of new planet
			}
		}

		size = newSize;

		// Stored as a scale factor so size times the collider radius gives the world radius chosen
		// above.
		m_planet.size = size / m_planet.sphereCollider.radius;
		m_planet._trans.localScale = new Vector3(m_planet.size, m_planet.size, m_planet.size);
		m_planet._trans.position = new Vector3(newPlanetPos.x , newPlanetPos.y, 1);

		// At intensity 1 the range is 1.3 to 1.8 radians per second, about 74 to 103 degrees per
		// second.
		float minRotationSpeedMultiplier = Mathf.Clamp(1.3f * intensity, 1.3f, 1.8f);
		float maxRotationSpeedMultiplier = Mathf.Clamp(1.6f * intensity, 1.8f, 3.2f);
		if(_switchRotation && Random.value < 0.3f) {
			// Reversed spin: at intensity 1 both bounds become -1.8, so the speed is about -103
			// degrees per second.
			minRotationSpeedMultiplier = -Mathf.Clamp(minRotationSpeedMultiplier*1.5f, 1.3f, 1.8f);
			maxRotationSpeedMultiplier = -maxRotationSpeedMultiplier;
		}

		m_planet.rotationSpeed = Mathf.Rad2Deg * Random.Range(minRotationSpeedMultiplier, maxRotationSpeedMultiplier);

		float m_planet_variation = Random.Range(0.0f, 1.0f);
		m_planet.variation = m_planet_variation;
		SetPlanetSprite(m_planet.planetSprite, m_planet.planetType, m_planet_variation);

		AddMonsters(m_planet);
		float planetRadius = m_planet.size * m_planet.sphereCollider.radius;
		// 1% chance of a sign just above the top of the planet, using sprite sign_01 to sign_05;
		// parenting makes it follow the planet.
		if (m_planet.planetId > 0 && Random.Range(0, 1.0f) < 0.01f) {
			GameObject noJumpSign = Instantiate(Resources.Load("NoJumpSign"), new Vector3(m_planet._trans.position.x, m_planet._trans.position.y + planetRadius + 30, m_planet._trans.position.z), Quaternion.identity) as GameObject;
			noJumpSign.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(GameState.Instance.planetsAtlasPath + "sign_0" + Random.Range(1,6));
			noJumpSign.transform.parent = m_planet._trans;
		}

		// Registered last, so the id loop above cannot see this planet.
		planets.Add(newId, m_planet);
		return m_planet;
	}
	
	/// <summary>
	/// Places creatures that circle at the planet's world radius, none on the starting planet;
	/// their ids go into both the global registry and the planet's list.
	/// </summary>
	public static void AddMonsters(PlanetScript m_planet) {
		float planetRadius = m_planet.size * m_planet.sphereCollider.radius;

		// add monsters
		if (m_planet.planetId > 0 && m_planet.planetType == PlanetType.Orange) {
			// Orange planets always get 2 to 4 green creatures that turn with the planet.
			int creatureCount = Random.Range(2, 5);
			for (int i = 0; i < creatureCount; i++) {
				GameObject b = Instantiate(Resources.Load("CreatureOne"), m_planet._trans.position, Quaternion.identity) as GameObject;
				BunnyScript bc = b.GetComponent<BunnyScript>();
				bc.type = CreatureType.Green;
				bc.sr.sprite = Resources.Load<Sprite>(GameState.Instance.planetsAtlasPath + "creature_green");
				bc.rotationRadius = planetRadius;
				bc.rotationSpeed = m_planet.rotationSpeed;
				bunnies.Add(bunnyId, b);
				m_planet.monsters.Add(bunnyId);
				bunnyId++;
			}
		}

		// metal planet
		if (m_planet.planetId > 0 && m_planet.planetType == PlanetType.Metal && Random.Range(0, 1.0f) < 0.3f) {
			// Metal, Lava and Ice planets get 0 to 2 creatures 30% of the time.
			int creatureCount = Random.Range(0, 3);
			for (int i = 0; i < creatureCount; i++) {
				GameObject b = Instantiate(Resources.Load("CreatureOne"), m_planet._trans.position, Quaternion.identity) as GameObject;
				BunnyScript bc = b.GetComponent<BunnyScript>();
				bc.type = CreatureType.Metal;
				bc.sr.sprite = Resources.Load<Sprite>(GameState.Instance.planetsAtlasPath + "creature_metal");
				bc.rotationRadius = planetRadius;
				// Metal creatures turn at 15 to 30; Lava ones at the same rates in the opposite
				// sense, and Ice ones at the planet's speed minus 20 to 40.
				bc.rotationSpeed = Random.Range(0.5f,1.0f) * 30;
				bunnies.Add(bunnyId, b);
				m_planet.monsters.Add(bunnyId);
				bunnyId++;
			}
		}

		// lava planet
		if (m_planet.planetId > 0 && m_planet.planetType == PlanetType.Lava && Random.Range(0, 1.0f) < 0.3f) {
			int creatureCount = Random.Range(0, 3);
			for (int i = 0; i < creatureCount; i++) {
				GameObject b = Instantiate(Resources.Load("CreatureOne"), m_planet._trans.position, Quaternion.identity) as GameObject;
				BunnyScript bc = b.GetComponent<BunnyScript>();
				bc.type = CreatureType.Lava;
				bc.sr.sprite = Resources.Load<Sprite>(GameState.Instance.planetsAtlasPath + "creature_lava");
				bc.rotationRadius = planetRadius;
				bc.rotationSpeed = -Random.Range(0.5f,1.0f) * 30;
				bunnies.Add(bunnyId, b);
				m_planet.monsters.Add(bunnyId);
				bunnyId++;
			}
		}

		// ICE planet
		if (m_planet.planetId > 0 && m_planet.planetType == PlanetType.Ice && Random.Range(0, 1.0f) < 0.3f) {
			int creatureCount = Random.Range(0, 3);
			for (int i = 0; i < creatureCount; i++) {
				GameObject b = Instantiate(Resources.Load("CreatureOne"), m_planet._trans.position, Quaternion.identity) as GameObject;
				BunnyScript bc = b.GetComponent<BunnyScript>();
				bc.type = CreatureType.Ice;
				bc.sr.sprite = Resources.Load<Sprite>(GameState.Instance.planetsAtlasPath + "creature_ice");
				bc.rotationRadius = planetRadius;
				bc.rotationSpeed = m_planet.rotationSpeed - Random.Range(0.5f,1.0f) * 40;
				bunnies.Add(bunnyId, b);
				m_planet.monsters.Add(bunnyId);
				bunnyId++;
			}
		}
	}

	public void GenerateLevel() {
		// Clears the previous level, including the planets dictionary, so the starting planet must
		// be re-added under key 0 below.
		DestroyLevel();

		pickupId = 0;
		bunnyId = 0;
		obstacleId = 0;
		mainPlanet.GetComponent<PlanetScript>().pickups.Clear();
		planets.Add(0,mainPlanet.GetComponent<PlanetScript>());
		PlanetScript last_planet = mainPlanet.GetComponent<PlanetScript>();

		// Orange is reserved for single planets, never for a theme.
		planetTheme = GetRandomEnum<PlanetType>();
		while(planetTheme == PlanetType.Orange) {
			planetTheme = GetRandomEnum<PlanetType>();
		}
		previousSector = 0;

		Vector2 landingVector = Vector2.zero;
		// The first chain starts at the player, not the planet edge, at a fixed 55 degrees and at
		// least 800 units long, with no fire hazard.
		Vector2 nextPlanetPos = GeneratePickupsChain(1.0f, last_planet, player.transform.position, false, 55.0f * Mathf.Deg2Rad, 800, false, false, ref landingVector);
		PlanetScript newPlanet = GenerateNextPlanet(1.0f, nextPlanetPos, landingVector, false, last_planet);
		// Gives the player its first target planet before the rest are generated.
		player.nextPlanetPosition = newPlanet.transform.position;
		player.nextPlanetRadius = newPlanet.size * newPlanet.sphereCollider.radius;

		GenerateNewPlanets();
	}

	/// <summary>
	/// Tops up the planets ahead of the player until five lie to its right, continuing from the one
	/// with the largest x.
	/// </summary>
	public void GenerateNewPlanets() {
		int planetCountAhead = 0;
		PlanetScript lastScriptWithMaxPosition = null;
		float maxPos = float.NegativeInfinity;
		foreach(KeyValuePair<int, PlanetScript> plnt in planets) {
			if (plnt.Value.transform.position.x > player.transform.position.x) {
				planetCountAhead++;
				if (plnt.Value.transform.position.x > maxPos) {
					maxPos = plnt.Value.transform.position.x;
					lastScriptWithMaxPosition = plnt.Value;
				}
			}
		}

		Vector2 landingVector = Vector2.zero;
		Vector2 nextPlanetPos = Vector2.zero;
		PlanetScript lastPlanet = lastScriptWithMaxPosition;
		
		// Each pass adds one chain and one planet, counting up from the planets already ahead.
		for (int i = planetCountAhead; i < 5; i++) {

			float dir = Random.value;

			float angle = 0;
			float minLength = 0;
			// 5% of jumps go steep at 60 to 70 degrees with at least 600 units, 5% go flat at -5
			// to 45 with at least 500, and the rest use 45 to 60 with no minimum.
			if (dir < 0.05f) {
				angle = Random.Range(70.0f, 60.0f) * Mathf.Deg2Rad;
				minLength = 600;
			}
			else if (dir < 0.1f) {
				angle = Random.Range(45.0f, -5.0f) * Mathf.Deg2Rad;
				minLength = 500;
			}
			else {
				angle = Random.Range(60.0f, 45.0f) * Mathf.Deg2Rad;
			}
			
			float sectorMaxWidth = 250;
			// Progress measure: one planet number per 30 units of x. A sector is 250 numbers and
			// four sectors repeat, so x = 9000 gives number 300, sector 1 and position 50 within
			// it.
			int planetNumber = Mathf.FloorToInt(lastPlanet._trans.position.x / 30);
			int currentSector = Mathf.FloorToInt(planetNumber / sectorMaxWidth) % 4;
			int planetInSector = planetNumber - Mathf.FloorToInt(sectorMaxWidth * Mathf.FloorToInt(planetNumber / sectorMaxWidth));


			// Entering a new sector picks a theme that differs from the last one and is not
			// Orange.
			if (currentSector != previousSector) {
				PlanetType previousLastTheme = planetTheme;
				while(planetTheme == previousLastTheme || planetTheme == PlanetType.Orange) {
					planetTheme = GetRandomEnum<PlanetType>();
				}
				previousSector = currentSector;
			}


			// Float division: number 300 gives intensity 1.3.
			float intensity = 1.0f + (planetNumber / (sectorMaxWidth * 4));

			bool addUpDownFireBall = false;
			bool switchRotation = false;
			bool downtime = false;

			// Sector 0 has neither fire hazards nor reversed spins, sector 1 hazards, sector 2
			// reversed spins, sector 3 both.
			if (currentSector == 0) {
				addUpDownFireBall = false;
				switchRotation = false;
			} else if (currentSector == 1) {
				addUpDownFireBall = true;
				switchRotation = false;
			} else if (currentSector == 2) {
				addUpDownFireBall = false;
				switchRotation = true;
			} else if (currentSector == 3) {
				addUpDownFireBall = true;
				switchRotation = true;
			}

			// The last 20% of each sector, above 200, is a downtime stretch with fewer hazards and
			// more high-score pickups.
			if (planetInSector > sectorMaxWidth*0.8f) {
				downtime = true;
			}


			// The chain starts from the last planet's centre, pushed to its surface by the offset
			// flag.
			nextPlanetPos = GeneratePickupsChain(intensity, lastPlanet, lastPlanet.transform.position, true, angle, minLength, addUpDownFireBall, downtime, ref landingVector);
			lastPlanet = GenerateNextPlanet(intensity, nextPlanetPos, landingVector, switchRotation, lastPlanet);
		}
	}

	/// <summary>
	/// Removes planets other than the starting one that lie more than 1200 units left of the
	/// player; their keys are gathered first so the dictionary is not changed while it is
	/// enumerated.
	/// </summary>
	public void DeleteOldPlanets() {
		
		// delete old planets
		List<int> planetsToDelete = new List<int>();
		foreach(KeyValuePair<int, PlanetScript> plnt in planets) {
			if (plnt.Key > 0) {
				if (plnt.Value.transform.position.x < player.transform.position.x - 1200) {
					planetsToDelete.Add(plnt.Key);
				}
			}
		}

		foreach (int i in planetsToDelete) {
			// The planet's own Delete runs before its GameObject is destroyed and its key dropped.
			planets[i].Delete();
			Destroy (planets[i].gameObject);	
			planets.Remove(i);
		}
		planetsToDelete.Clear();
	}
}
