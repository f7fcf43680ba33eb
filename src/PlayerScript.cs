/*
 * Drives the player in a planet-hopping run. While standing, the player is carried around the
 * current planet's centre. On input it crouches, then launches outward along the surface normal
 * and flies under scaled gravity until it touches another planet or falls too far. FixedUpdate
 * does the physics step, circle-overlap tests against obstacles, pickups and planets, landing,
 * chain and multiplier scoring, and distance tracking. Update turns the standing player around its
 * planet, handles auto-jump and runs the ambience loop. PrepareForJump must come before Jump,
 * because Jump only acts while isPreparingToFly is set; Start resets every per-run value and
 * Restart calls it again.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;

/// <summary>
/// The flags isFlying, isPreparingToFly and startingJump together encode standing, crouching before
/// a launch, and the first 0.1 s after launch. startingJump is set by both PrepareForJump and Jump.
/// </summary>
public class PlayerScript : MonoBehaviour {
	private GameScript gameScript;
	
	public Transform _trans;
	
	public Transform character;
	public SphereCollider sphereCollider;

	/// <summary>
	/// Scales GameScript.gravity into the vertical velocity on each physics step. It is 100 in
	/// flight and 0 after landing, death or Freeze, which stops velocity from changing.
	/// </summary>
	public float gravityMultiplier = 100.0f;

	public Transform dustParticleSystem;

	public AudioClip jump1Sfx;
	public AudioClip jump2Sfx;
	public AudioClip doubleJumpSfx;
	public AudioClip landSfx;
	public AudioClip boltSfx;
	public AudioClip boltNutSfx;
	public AudioClip boltGoldSfx;
	public AudioClip wave1Sfx;
	public AudioClip wave2Sfx;
	public AudioClip wave3Sfx;
	public AudioClip boltScoreChainSfx;
	public AudioClip chainWohooSfx;
	public AudioClip multiplierHurraySfx;
	public AudioClip hitByFire1Sfx;
	public AudioClip hitByFire2Sfx;
	public AudioClip hitByFire3Sfx;
	public AudioClip fall1Sfx;
	public AudioClip fall2Sfx;
	public AudioClip fall3Sfx;
	public AudioClip fall4Sfx;
	public AudioClip bendKneesSfx;
	public AudioSource ambienceLoopAS;

	private AudioSource bendKneesAS;
	
	/// <summary>
	/// Children tagged Glow, gathered again on every Start.
	/// </summary>
	private List<GameObject> glow = new List<GameObject>();
	/// <summary>
	/// Scream labels spawned while falling; the next Start destroys them.
	/// </summary>
	private List<GameObject> scream = new List<GameObject>();

	/// <summary>
	/// World-space velocity; FixedUpdate multiplies it by jumpSpeed before moving the player.
	/// </summary>
	public Vector3 velocity;
	
	public bool isFlying;
	public bool isPreparingToFly;
	public bool startingJump;
	public bool isDead;
	public bool isGoingToDie;
	
	/// <summary>
	/// PrepareForJump ignores input until 0.2 s after this time.
	/// </summary>
	public float landedTime;
	
	/// <summary>
	/// Re-jump flags for the current flight, both cleared on landing.
	/// </summary>
	private bool doubleJumped;
    private bool tripleJumped;

	public int score;
	public int currentChain;
	public int currentLongestChain;
	public float currentDistance;
	public float currentDistanceLastGame;
	public float lastPickupDistance;
	public int currentPickups;
	/// <summary>
	/// Copied into currentPickupsLastGame only when the game-over screen is shown.
	/// </summary>
	public int currentPickupsToBe;
	public int currentPickupsLastGame;
	/// <summary>
	/// Score factor applied to each pickup. It starts from the equipped pickups upgrade (1, 2 or
	/// 3), rises by one on a landing once the chain reaches 20 or 50, and falls back to
	/// pickupsMultiplier when a planet's pickups were not all collected.
	/// </summary>
	public float multiplier;
	/// <summary>
	/// Orbit of the current planet: speed in degrees per second, radius and centre in world units,
	/// all copied from the planet on landing.
	/// </summary>
	public float rotationSpeed;
	public float rotationRadius;
	public Vector2 rotationCentre;
	
	private Vector3[] piece_velocity = new Vector3[3];
	
	private Vector2 jumpVelocity;
	private Vector2 jumpStart;
	
	/// <summary>
	/// Data of the planet to the right of the current one. It sets the fall-death threshold and
	/// where the trail-prediction marker goes on Jump.
	/// </summary>
	public float nextPlanetRadius;
	public Vector2 nextPlanetPosition;
	public float nextPlanetOptimalAngle;
	
	public float minPickupY;
	public float maxPickupY;
	
	/// <summary>
	/// pickupsToCollect is the planet's pickup count; pickupsCollected counts pickups taken in
	/// flight since the last landing or jump.
	/// </summary>
	public int pickupsToCollect;
	public int pickupsCollected;
	public int pickupsCollectedInGame;
	
	private Vector2 previousVelocity;
	
	public Animator anim;
	private AnimatorStateInfo currentBaseState;
	private AnimatorStateInfo nextBaseState;
	
	/// <summary>
	/// Seconds since startingJump was set, accumulated in FixedUpdate.
	/// </summary>
	float jumpDuration;
	
	/// <summary>
	/// Hashes compared with AnimatorStateInfo.nameHash to detect the Idle and Dead states.
	/// </summary>
	private static int idleState = Animator.StringToHash("Base Layer.Idle");
	private static int deadState = Animator.StringToHash("Base Layer.Dead");
	
	public int currentPlanetId;

	/// <summary>
	/// jumpSpeed scales both movement and gravity. A crouch or jump sets it to 3, and FixedUpdate
	/// decays it toward maxJumpSpeed, the equipped upgrade value.
	/// </summary>
	private float maxJumpSpeed;
	private float jumpSpeed;
	
	/// <summary>
	/// pickupRange enlarges the player's radius only for the pickup test. pickupsMultiplier is the
	/// base value multiplier returns to when a chain breaks.
	/// </summary>
	private float pickupRange;
	private float pickupsMultiplier;
	
	/// <summary>
	/// Game time of the last idle-wave roll, so a roll happens at most every 2 s.
	/// </summary>
	private float lastRandomTime;
	
	private TrailRenderer trail;
	
	/// <summary>
	/// Angle in radians around the current planet's centre, measured from +x, that the auto-jump
	/// and the prediction marker use.
	/// </summary>
	public float optimalJumpAngle;
	private GameObject bestTrail;
	
	/// <summary>
	/// When set, Update jumps by itself as the orbit angle passes within 0.03 rad of
	/// optimalJumpAngle.
	/// </summary>
	public bool autoJump;
	
	/// <summary>
	/// Disc shown around the planet while crouching; FixedUpdate cancels the crouch once its
	/// duration passes maxDuration. jumpStartTime is the last launch time and drives the 0.1 s
	/// landing grace.
	/// </summary>
	private HealthBar 	jumpTimer;
	private float 		jumpStartTime;
	
	CameraScript cameraScript;
	BackgroundScript backgroundScript;
	UIScript uiScript;
	
	/// <summary>
	/// Two reusable labels, created once in Awake and repositioned and reactivated for every chain
	/// and multiplier event.
	/// </summary>
	private PickupScoreScript chainLabel;
	private PickupScoreScript multiplierLabel;
	
	/// <summary>
	/// Runs once per instance, unlike Start, which Restart calls again. The best-trail marker and
	/// both labels created here therefore persist across restarts.
	/// </summary>
	void Awake()
	{
		_trans = transform;
		
		anim = GetComponentInChildren<Animator>();
		
	    // The marker stays hidden until a landing or jump finds the TrailPrediction upgrade
	    // equipped.
	    bestTrail = Instantiate(Resources.Load("BestTrail"), Vector3.zero, Quaternion.identity) as GameObject;
	    bestTrail.GetComponent<SpriteRenderer>().enabled = false;
	    
		gameScript = GameObject.FindWithTag("GameScript").GetComponent<GameScript>();
		
		piece_velocity[0] = new Vector3(-100.0f, 350.0f, 0.0f);
		piece_velocity[1] = new Vector3(-50.0f, -50.0f, 0.0f);
		piece_velocity[2] = new Vector3(50.0f, 150.0f, 0.0f);
		
		GameObject chainGO = (GameObject)Instantiate(Resources.Load("PickupScorelabel"), Vector3.zero, Quaternion.identity);
		chainLabel = chainGO.GetComponent<PickupScoreScript>();
		chainLabel.gameObject.SetActive(false);
		chainLabel.destroy = false;
		
		GameObject multiplierGO = (GameObject)Instantiate(Resources.Load("PickupScorelabel"), Vector3.zero, Quaternion.identity);
		multiplierLabel = multiplierGO.GetComponent<PickupScoreScript>();
		multiplierLabel.gameObject.SetActive(false);
		multiplierLabel.destroy = false;
	}
	
	/// <summary>
	/// Restart calls this again, so every value that must be fresh for a run is assigned here
	/// rather than relying on field initialisers.
	/// </summary>
	void Start() {		
	    // AudioListener.volume is the global listener gain.
	    AudioListener.volume = 5.5f;
		velocity = Vector3.zero;
		
	    GetComponentInChildren<PlayerCharacterScript>().Refresh ();
		
		gravityMultiplier = 100.0f;
		// The run starts in flight, so the first planet contact goes through the landing path in
		// FixedUpdate and sets the orbit, pickup target and currentPlanetId.
		isFlying = true;
		startingJump = false;
		doubleJumped = false;
    tripleJumped = false;
		isDead = false;
		isGoingToDie = false;
		
		GameState.Instance.gameOverOn = false;
		GameState.Instance.pauseOn = false;
		GameState.Instance.settingsOn = false;
		GameState.Instance.dialogOn = false;
		
		rotationSpeed = 0.0f;
		rotationRadius = 300.0f;
		
		score = 0;
		currentChain = 0;
		currentLongestChain = 0;
		
		currentDistance = 0;
		currentDistanceLastGame = 0;
		currentPickups = 0;
		currentPickupsToBe = 0;
		currentPickupsLastGame = 0;
		lastPickupDistance = 0;
		
		backgroundScript = GameScript.BackgroundCamera.GetComponent<BackgroundScript>();
		cameraScript = GameScript.MainCamera.GetComponent<CameraScript>();
		uiScript = GameScript.UICamera.GetComponent<UIScript>();
		
		uiScript.UpdateUI();
		
		// The 3x upgrade takes precedence over 2x; with neither equipped the factor is 1.
		multiplier = GameState.upgrades[upgradeId.PickupsMultiplier3x].equipped ? 3.0f : GameState.upgrades[upgradeId.PickupsMultiplier2x].equipped ? 2.0f : 1.0f;
		backgroundScript.MultiplierChanged((int) multiplier);
		// -1 until a landing assigns the key of the planet touched.
		currentPlanetId = -1;
		
		// The same ladder sets both values: 1.35, 1.25 or 1.15 for the highest jump upgrade
		// equipped, otherwise 1.0.
		jumpSpeed = GameState.upgrades[upgradeId.FastestJump].equipped ? 1.35f : GameState.upgrades[upgradeId.EvenFasterJump].equipped ? 1.25f : GameState.upgrades[upgradeId.FasterJump].equipped ? 1.15f : 1.0f;
		maxJumpSpeed = GameState.upgrades[upgradeId.FastestJump].equipped ? 1.35f : GameState.upgrades[upgradeId.EvenFasterJump].equipped ? 1.25f : GameState.upgrades[upgradeId.FasterJump].equipped ? 1.15f : 1.0f;
		
		pickupRange = GameState.upgrades[upgradeId.PickupRange3x].equipped ? 2.0f : GameState.upgrades[upgradeId.PickupRange2x].equipped ? 1.5f : 1.0f;
		pickupsMultiplier = GameState.upgrades[upgradeId.PickupsMultiplier3x].equipped ? 3.0f : GameState.upgrades[upgradeId.PickupsMultiplier2x].equipped ? 2.0f : 1.0f;
		pickupsCollected = 0;
		pickupsCollectedInGame = 0;
		
		anim.SetTrigger("Reset");
		
		// Labels from a previous run are destroyed; glow is cleared without destroying, since its
		// entries are the player's own children.
		foreach (GameObject screamObject in scream)
		{
			Destroy(screamObject);
		}
		scream.Clear();
		glow.Clear();
		
		Transform[] trans = gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform t in trans)
		{
			if (t.tag == "Glow")
			{
				// Grey with zero alpha, so each glow sprite starts invisible.
				t.gameObject.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
				glow.Add(t.gameObject);
			}
		}
		
		optimalJumpAngle = 0.0f;
		
		// Seeds next-planet data from the planet with key 0, so the fall threshold has a value
		// before any landing.
		if (GameScript.planets.Count > 0)
		{
			PlanetScript tmpPlanet = GameScript.planets[0].GetComponent<PlanetScript>();
			nextPlanetRadius = tmpPlanet.sphereCollider.radius*tmpPlanet._trans.localScale.x;
			nextPlanetPosition = new Vector2(tmpPlanet._trans.position.x, tmpPlanet._trans.position.y);
		}
		
		//CHECK IF TRAIL ALREADY EXISTS
		if (trail != null)
		{
			// A trail left from an earlier run is destroyed before a fresh one is parented to the
			// player.
			Destroy (trail.gameObject);
		}
		
		//TRAIL
		GameObject tmpTrail = Instantiate(Resources.Load("PlayerTrail"), _trans.position, Quaternion.identity) as GameObject; 
		tmpTrail.transform.parent = _trans;
		trail = tmpTrail.GetComponent<TrailRenderer>();
		trail.time = 0.5f;
		
		if (jumpTimer != null)
		{	
			jumpTimer.Destroy();
		}
		
		GameObject tmpTimer = Instantiate(Resources.Load("progressDisc")) as GameObject;
		tmpTimer.transform.position = new Vector3(_trans.position.x, _trans.position.y, _trans.position.z + 0.01f);
		jumpTimer = tmpTimer.GetComponent<HealthBar>();
		jumpTimer.SetBar(0.0f);
		// Crouching longer than 3 s cancels the jump in FixedUpdate.
		jumpTimer.maxDuration = 3.0f;
		jumpStartTime = Time.time;
		
		// Pickups switched off during the previous run are reactivated.
		foreach (KeyValuePair<int, PickupScript> entry in GameScript.pickups)
		{
			if (!entry.Value.gameObject.activeSelf)	entry.Value.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Elastic ease-in-out. t is elapsed time, b the start, c the change and d the duration. It
	/// returns b at t = 0 and b + c at t = d, and swings around that path in between with period
	/// 0.45·d. Because a starts at 0, the amplitude becomes c and the phase shift s becomes a
	/// quarter period.
	/// </summary>
	public static float EaseInOutElastic(float t, float b, float c, float d) {
		if (t==0)
        	return b;  
		// t is rescaled to half-durations, running 0 to 2; below 1 the swing grows, above 1 it
		// decays. Example with d = 1, t = 0.5: t becomes 1, the second branch makes t 0, s =
		// 0.1125 and p = 0.45, so the sine term is sin(-π/2) = -1 and the result is b + c/2.
		if ((t=t/(d/2))==2) 
			return b+c;  
		float periodFraction = 0.45f;
		float p = d * periodFraction;
		float a = 0; 
		float s = 0;  
		if (a == 0f || a < Mathf.Abs(c)) {
			a = c; 
			s = p / 4;
		} else {
			s = p / (2 * Mathf.PI) * Mathf.Asin (c/a);
		}
		if (t < 1) return -.5f*(a*Mathf.Pow(2,10*(t-=1)) * Mathf.Sin( (t*d-s)*(2*Mathf.PI)/p )) + b;
		return a*Mathf.Pow(2,-10*(t-=1)) * Mathf.Sin( (t*d-s)*(2*Mathf.PI)/p )*.5f + c + b;
	}
	
	/// <summary>
	/// One in-game step in a fixed order: move and apply gravity, deep-fall death, obstacle hits,
	/// pickup collection, removal of collected pickups, landing, then distance. An obstacle hit or
	/// a fatal fall returns early, so nothing after it runs that step.
	/// </summary>
	void FixedUpdate() {
		
		if (!GameState.Instance.levelReady) return;
		
		currentBaseState = anim.GetCurrentAnimatorStateInfo(0);
		nextBaseState = anim.GetNextAnimatorStateInfo(0);
		
		if (isDead) return;
		
		if (GameState.Instance.pauseOn || GameState.Instance.gameOverOn || GameState.Instance.settingsOn || GameState.waitTillNextDialogUp) return;
		
		if (GameState.Instance.currentGameState != gameState.Game) return;
				
		if (!isFlying)
		{
			// While idle and out of transition, a roll happens every 2 s of game time; 10% of
			// rolls play one of three wave clips and the Wave animation.
			if (currentBaseState.nameHash == idleState && !anim.IsInTransition(0) && (GameState.Instance.totalGameTime - lastRandomTime) > 2.0f)
			{
				lastRandomTime = GameState.Instance.totalGameTime;
				if (UnityEngine.Random.Range(0.0f, 1.0f) > 0.9f)
				{
					float chance = UnityEngine.Random.Range(0.0f, 1.0f);
					if (chance < 0.33f) GameState.PlayClipAtPoint(wave1Sfx, _trans.position);
					else if (chance < 0.66f) GameState.PlayClipAtPoint(wave2Sfx, _trans.position);
					else GameState.PlayClipAtPoint(wave3Sfx, _trans.position);
					anim.SetTrigger("Wave");
				}
			}
		}
		
		// Crouching too long cancels the jump: the crouch ends, the planet is unpaused and the
		// disc is hidden.
		if (isPreparingToFly && !isFlying && (jumpTimer.duration > jumpTimer.maxDuration))
		{
			isFlying = false;
			isPreparingToFly = false;
			anim.SetTrigger("CancelJump");
			
			startingJump = false;
			GameScript.planets[currentPlanetId].setPaused(false);
			
			jumpTimer.setVisible(false, false);
		}
		
		// While crouching isFlying is false, so startingJump stays set and keeps the player still.
		// After a launch it clears 0.1 s later and the planet resumes.
		if (startingJump)
		{
			jumpDuration += Time.deltaTime;		
			if (jumpDuration > 0.1f && isFlying)
			{
				startingJump = false;
				isPreparingToFly = false;
				
				GameScript.planets[currentPlanetId].setPaused(false);
			}
		}
		
		// Decays the launch boost by 7% per physics step. Example: from 3.0 with maxJumpSpeed 1.0,
		// it takes 16 steps to fall under 1.0 (3·0.93^16 ≈ 0.94), and the next step snaps it to
		// 1.0.
		if (jumpSpeed > maxJumpSpeed)
		{
			jumpSpeed = jumpSpeed*0.93f;
		}
		else
		{
			jumpSpeed = maxJumpSpeed;
		}
		
		// Position moves with this step's velocity before gravity changes it. Both are scaled by
		// jumpSpeed, so a faster jump upgrade speeds up the whole arc.
		if (!startingJump)
		{
			_trans.Translate(Time.deltaTime * velocity * jumpSpeed, Space.World);
			velocity.y += Time.deltaTime * GameScript.gravity * gravityMultiplier * jumpSpeed;
		}
		
		// When standing, the trail shortens by 10% per step and is zeroed once under 0.1 s.
		if (!isFlying)
		{
			if (trail.time > 0.1f)
			{
				trail.time = trail.time*0.9f;
			}
			else if (trail.time > 0.0f)
			{
				trail.time = 0.0f;
			}
		}
		
		// Falling below 800 units under the lower of the next planet and the current centre starts
		// the fall sequence; below 1000 the player dies. Example: next planet at y 200 and centre
		// at y -100 give -900 and -1100.
		if (_trans.position.y < (Mathf.Min(nextPlanetPosition.y, rotationCentre.y) - 800.0f))
		{
			// The fall clip is picked only once per fall because isGoingToDie is set just after.
			if (!isGoingToDie)
			{
				float chance = UnityEngine.Random.Range(0.0f, 1.0f);
				if (chance < 0.25f) 		GameState.PlayClipAtPoint(fall1Sfx, new Vector3(_trans.position.x, _trans.position.y, _trans.position.z));
				else if (chance < 0.5f) 	GameState.PlayClipAtPoint(fall2Sfx, new Vector3(_trans.position.x, _trans.position.y, _trans.position.z));
				else if (chance < 0.75f)	GameState.PlayClipAtPoint(fall3Sfx, new Vector3(_trans.position.x, _trans.position.y, _trans.position.z));
				else					GameState.PlayClipAtPoint(fall4Sfx, new Vector3(_trans.position.x, _trans.position.y, _trans.position.z));
			}
			
			isGoingToDie = true;
			
			// Scream labels are placed behind the player along its velocity and turned 90° toward
			// the side it is moving.
			Vector3 normVel = velocity.normalized;
			float rotationAngle = 90.0f;
			if (normVel.x < 0.0f) rotationAngle = -rotationAngle;
			
			// The Dead trigger is only fired while the animator is neither in nor entering Dead,
			// so one fall does not keep re-triggering it.
			if (currentBaseState.nameHash != deadState && nextBaseState.nameHash != deadState)
			{
				print ("currentBaseState.nameHash: " + currentBaseState.nameHash + " " + deadState + " " + idleState);
				print ("setTrigger isDead");
				anim.SetTrigger("isDead");
				
				if (rotationAngle < 0.0f)
				{
					GameObject scLa = Instantiate(Resources.Load("ScreamLabel"), new Vector3(transform.position.x - normVel.x*180.0f, transform.position.y - normVel.y*180.0f, transform.position.z), Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z + rotationAngle)) as GameObject;
					scLa.GetComponent<tk2dTextMesh>().text = "H!!";
					scream.Add (scLa);
				}
			}
			
			// A new "A" label is added on every physics step spent below the first threshold,
			// which builds up a trail of letters.
			GameObject scL = Instantiate(Resources.Load("ScreamLabel"), new Vector3(transform.position.x - normVel.x*140.0f, transform.position.y - normVel.y*140.0f, transform.position.z), Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z + rotationAngle)) as GameObject;
			scL.GetComponent<tk2dTextMesh>().text = "A";
			scream.Add (scL);
			
			if (transform.position.y < (Mathf.Min(nextPlanetPosition.y, rotationCentre.y) - 1000.0f))
			{
				if (rotationAngle > 0.0f)
				{
					scL = Instantiate(Resources.Load("ScreamLabel"), new Vector3(transform.position.x - normVel.x*100.0f, transform.position.y - normVel.y*100.0f, transform.position.z), Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z + rotationAngle)) as GameObject;
					scL.GetComponent<tk2dTextMesh>().text = "H!!";
					scream.Add (scL);
				}				
				
				// Below the second threshold the game state records the death and PlayerDied
				// starts a one-second pause before the end screens.
				GameState.Instance.died();
				
				PlayerDied(1.0f);
				return;
			}
		}
		
		// Obstacle hit test: two circles overlap when the centre distance is less than the sum of
		// the collider radii scaled by each x scale. Inactive or invisible obstacles are skipped.
		foreach (KeyValuePair<int, GameObject> entry in GameScript.obstacles)
		{
			if (!entry.Value.activeSelf)
			{
				continue;
			}
			
			UpDownObstacleScript tmpObs = entry.Value.GetComponent<UpDownObstacleScript>();
			
			if (!tmpObs.visible) continue;
			
			Vector2 obsPos = new Vector2(entry.Value.transform.position.x, entry.Value.transform.position.y);
			float distanceBetween = Vector2.Distance(new Vector2(transform.position.x, transform.position.y), obsPos);
			
			if (distanceBetween < (tmpObs.sphereCollider.radius*tmpObs.transform.localScale.x + sphereCollider.radius*transform.localScale.x))
			{
				float chance = UnityEngine.Random.Range(0.0f, 1.0f);
				if (chance < 0.33f) GameState.PlayClipAtPoint(hitByFire1Sfx, new Vector3(transform.position.x, transform.position.y, transform.position.z));
				else if (chance < 0.66f) GameState.PlayClipAtPoint(hitByFire2Sfx, new Vector3(transform.position.x, transform.position.y, transform.position.z));
				else GameState.PlayClipAtPoint(hitByFire3Sfx, new Vector3(transform.position.x, transform.position.y, transform.position.z));
				
				cameraScript.Shake(15.0f, 2.5f, 0.4f);
				anim.SetTrigger("isDead");
				GameState.Instance.died();
				PlayerDied(1.0f);
				
				return;
			}
		}
		
		// Keys are collected and removed after the loop, because removing from a Dictionary while
		// enumerating it throws.
		List<int> keyRemoveList = new List<int>();
		
		Vector2 playerPos = new Vector2(_trans.position.x, _trans.position.y);
		PickupScript tmpPickupScript;
		Vector2 pickupPos = Vector2.zero;
		
		foreach (KeyValuePair<int, PickupScript> entry in GameScript.pickups)
		{
			if (entry.Value.gameObject.activeSelf)
			{
				tmpPickupScript = entry.Value;	
				
				if (!tmpPickupScript.visible) continue;
				
				pickupPos = new Vector2(tmpPickupScript._trans.position.x, tmpPickupScript._trans.position.y);
				float distanceBetween = Vector2.Distance(playerPos, pickupPos);
				
				// The player's radius is multiplied by pickupRange. Example: pickup radius 10 and
				// player radius 20, both at scale 1, with range 1.5, collect within 10 + 30 = 40
				// units.
				if (distanceBetween < (tmpPickupScript.sphereCollider.radius*tmpPickupScript._trans.localScale.x + sphereCollider.radius*_trans.localScale.x*pickupRange))
				{
					// Only pickups taken in flight count toward the chain; sound, shake and score
					// apply either way.
					if (isFlying)
					{
						pickupsCollected ++;
						pickupsCollectedInGame ++;
						
						GameState.Instance.pickupsCollectedInTotal ++;
					}
					
					if (pickupsCollected >= pickupsToCollect)
					{
						GameState.PlayClipAtPoint(boltScoreChainSfx, new Vector3(pickupPos.x, pickupPos.y, _trans.position.z), 1.0f, 0.5f);
					}
					else
					{
						// Pitch rises with progress toward the target. Example: 2 of 5 collected
						// gives 1 + 0.4·0.15 = 1.06.
						float pitchTmp = 1.0f + ((float) pickupsCollected)/pickupsToCollect*0.15f;
						// A pickup score of 10 plays the gold clip at fixed pitch, a score of 2
						// plays the nut clip, and any other score plays the bolt clip.
						if (tmpPickupScript.score == 10) GameState.PlayClipAtPoint(boltGoldSfx, new Vector3(pickupPos.x, pickupPos.y, _trans.position.z), 1.0f, 0.5f);
						else if (tmpPickupScript.score == 2) GameState.PlayClipAtPoint(boltNutSfx, new Vector3(pickupPos.x, pickupPos.y, _trans.position.z), pitchTmp, 0.5f);
						else GameState.PlayClipAtPoint(boltSfx, new Vector3(pickupPos.x, pickupPos.y, _trans.position.z), pitchTmp, 0.5f);
					}
					
					cameraScript.Shake(15.0f, 2.5f, 0.2f);
					backgroundScript.Shake(15.0f, 1.0f, 0.2f);
					// Each pickup is worth its score times multiplier, rounded up; a score 10
					// pickup at 3x adds 30.
					GameState.Instance.pickupsTotalCount += Mathf.CeilToInt(tmpPickupScript.score*multiplier);
					
					if (!GameState.lowPerformanceDevice)
					{
						GameObject pScoreLabel = Instantiate(Resources.Load("PickupScorelabel"), new Vector3(tmpPickupScript._trans.position.x, tmpPickupScript._trans.position.y+30.0f, tmpPickupScript._trans.position.z), Quaternion.identity) as GameObject;
						pScoreLabel.GetComponent<tk2dTextMesh>().text = "+" + Mathf.CeilToInt(tmpPickupScript.score*multiplier).ToString();
						if (tmpPickupScript.score == 10) pScoreLabel.GetComponent<tk2dTextMesh>().color = GameState.Instance.pickupsColorGold;
						else pScoreLabel.GetComponent<tk2dTextMesh>().color = GameState.Instance.pickupsColorBlue;
					}
					
					// pickupsCollected is not reset here, so every further pickup in the same
					// flight after the target adds pickupsToCollect to the chain again.
					if (pickupsCollected >= pickupsToCollect)
					{
						GameState.PlayClipAtPoint(chainWohooSfx, new Vector3(pickupPos.x, pickupPos.y, _trans.position.z), UnityEngine.Random.value*0.2f+0.9f, 0.1f);
						currentChain += pickupsToCollect;
						
						chainLabel._trans.position = new Vector3(tmpPickupScript._trans.position.x+50.0f, tmpPickupScript._trans.position.y+50.0f, _trans.position.z + 2.0f);
						chainLabel._mesh.text = currentChain.ToString() + "x CHAIN";
						chainLabel.baseScale = 0.2f;
						chainLabel.life = 2.0f;
						chainLabel.creationTime = Time.time;
						chainLabel.simple = GameState.lowPerformanceDevice;
						chainLabel.gameObject.SetActive(true);
					}
					
					score += Mathf.CeilToInt(tmpPickupScript.score*multiplier);
					
					Camera _camera = cameraScript.camera;
					// Maps the pickup's world position through the main camera's screen space into
					// the UI camera's world space, then hands it to the pickup with its points.
					Vector3 pos = uiScript.camera.ScreenToWorldPoint(_camera.WorldToScreenPoint(tmpPickupScript._trans.position));
					tmpPickupScript.setSortingLayer("UI", 0, 11, pos, Mathf.CeilToInt(tmpPickupScript.score*multiplier), tmpPickupScript.score);
					lastPickupDistance = currentDistance;
				}
			}
			else
			{
				// Inactive pickups flagged as picked up are queued for destruction.
				if (entry.Value.pickedUp)
				{
					keyRemoveList.Add(entry.Key);	
				}
			}
		}
		
		if (keyRemoveList.Count > 0)
		{
			foreach (int k in keyRemoveList)
			{
				Destroy(GameScript.pickups[k].gameObject);
				GameScript.pickups.Remove(k);
			}
			keyRemoveList.Clear ();
		}
		
		// Planet cleanup and generation wait until the enumeration of GameScript.planets has
		// finished.
		bool removeOldPlanets = false;
		
		foreach (KeyValuePair<int, PlanetScript> entry in GameScript.planets)
		{
			PlanetScript tmpPlanetScript = entry.Value;
			Vector2 planetPos = new Vector2(entry.Value._trans.position.x, entry.Value._trans.position.y);
			
			float distanceBetween = Vector2.Distance(playerPos, planetPos);
			
			//dont check for last jumped from planet, until one frame after atleast (instantly colliding with new planet otherwise), nor any planet while the jump is still held
			bool checkIfJumpedFrom = (!isFlying && currentPlanetId == entry.Key) || (isFlying && Time.time-jumpStartTime < 0.1f) || startingJump;
			
			if (distanceBetween < (tmpPlanetScript.sphereCollider.radius*tmpPlanetScript._trans.localScale.x + sphereCollider.radius*_trans.localScale.x) && !checkIfJumpedFrom)
			{
				// Landing resets both re-jump flags.
				doubleJumped = false;
                tripleJumped = false;				
				GameState.Instance.landedOnPlanet();
				
				// Landing short of the planet's pickup target breaks the chain and returns
				// multiplier to its base.
				if (pickupsCollected < pickupsToCollect)
				{
					currentChain = 0;
					multiplier = pickupsMultiplier;
					backgroundScript.MultiplierChanged((int) multiplier);
				}
				
				// At most one step per landing. Example: chain 20 at 1x gives 2x, chain 50 at 2x
				// gives 3x, and chain 50 at 1x still only gives 2x; neither condition raises a
				// value already at 3.
				if ((currentChain >= 20 && multiplier < 2.0f) || (currentChain >= 50 && multiplier < 3.0f))
				{
					GameState.PlayClipAtPoint(multiplierHurraySfx, new Vector3(0.0f, 0.0f, _trans.position.z), 1.0f, 0.3f);
					multiplier += 1.0f;
					
					backgroundScript.MultiplierChanged((int) multiplier);
					
					multiplierLabel._trans.position = new Vector3(tmpPlanetScript._trans.position.x+tmpPlanetScript.sphereCollider.radius*tmpPlanetScript._trans.localScale.x, tmpPlanetScript._trans.position.y+tmpPlanetScript.sphereCollider.radius*tmpPlanetScript._trans.localScale.y, tmpPlanetScript._trans.position.z + 1.0f);
					multiplierLabel._mesh.text = multiplier.ToString() + "x MULTIPLIER";
					multiplierLabel.baseScale = 0.4f;
					multiplierLabel.life = 3.0f;
					multiplierLabel.creationTime = Time.time;
					multiplierLabel.simple = GameState.lowPerformanceDevice;
					multiplierLabel.gameObject.SetActive(true);
				}
				
				rotationSpeed = tmpPlanetScript.rotationSpeed;
				rotationRadius = tmpPlanetScript.sphereCollider.radius*tmpPlanetScript._trans.localScale.x;
				// The centre includes the collider's centre offset, scaled by the planet's scale.
				rotationCentre = new Vector2(tmpPlanetScript._trans.position.x + tmpPlanetScript.sphereCollider.center.x*tmpPlanetScript._trans.localScale.x, tmpPlanetScript._trans.position.y + tmpPlanetScript.sphereCollider.center.y*tmpPlanetScript._trans.localScale.y);
				
				optimalJumpAngle = tmpPlanetScript.optimalJumpAngle;
				
				// The marker sits 45 units outside the surface at the optimal angle, rotated by
				// angle minus 90° so it faces outward.
				if (GameState.upgrades[upgradeId.TrailPrediction].equipped)
				{
					bestTrail.GetComponent<SpriteRenderer>().enabled = true;
					Vector2 jumpDir = new Vector2(Mathf.Cos(optimalJumpAngle), Mathf.Sin(optimalJumpAngle));
					bestTrail.transform.position = new Vector3(rotationCentre.x + (jumpDir.x)*(rotationRadius + 45.0f), rotationCentre.y + (jumpDir.y)*(rotationRadius + 45.0f), 0.0f);
					bestTrail.transform.rotation = Quaternion.Euler(0.0f, 0.0f, Mathf.Rad2Deg*optimalJumpAngle - 90.0f);
				}
				else
				{
					bestTrail.GetComponent<SpriteRenderer>().enabled = false;
				}
				
				maxPickupY = tmpPlanetScript.maxPickupY;
				minPickupY = tmpPlanetScript.minPickupY;
				
				pickupsToCollect = tmpPlanetScript.pickupCount;
				
				pickupsCollected = 0;
				
				// The player is snapped onto the surface along the line from the centre, at radius
				// plus its own scaled radius. Dust and the landing sound go 1 unit inside the
				// surface.
				Vector2 dir = new Vector2(_trans.position.x - rotationCentre.x, _trans.position.y - rotationCentre.y);
				dir.Normalize();
				
				Vector2 playerPosition = rotationCentre + dir*(rotationRadius + sphereCollider.radius*_trans.localScale.x);
				Vector2 landedParticlesPos = rotationCentre + dir*(rotationRadius - 1.0f);
				
				_trans.position = new Vector3(playerPosition.x, playerPosition.y, 0.0f);
				GameState.PlayClipAtPoint(landSfx, new Vector3(landedParticlesPos.x, landedParticlesPos.y, _trans.position.z));
				
				isFlying = false;
				
				// Zero gravity and velocity stop the physics step from moving the standing player;
				// Update then carries it around the planet.
				gravityMultiplier = 0.0f;
				velocity = Vector3.zero;

				landedTime = Time.time;
				
				anim.SetTrigger("Landed");
				
				Object.Instantiate(dustParticleSystem, new Vector3(landedParticlesPos.x, landedParticlesPos.y, _trans.position.z-1.0f), Quaternion.identity);
				
				currentPlanetId = entry.Key;
				
				removeOldPlanets = true;
				
				// set next planets jump zone
				PlanetScript nextPlanetScript = null;
				// Chooses the planet with the smallest x that is still greater than this planet's
				// x. If there is none, the previous next-planet values stay.
				foreach (KeyValuePair<int, PlanetScript> entryTwo in GameScript.planets)
				{
					if (entryTwo.Value._trans.position.x > entry.Value._trans.position.x)
					{
						if (nextPlanetScript != null)
						{
							if (entryTwo.Value._trans.position.x < nextPlanetScript._trans.position.x)
							{
								nextPlanetScript = entryTwo.Value;	
							}
						}
						else
						{
							nextPlanetScript = entryTwo.Value;	
						}
					}
				}
				
				if (nextPlanetScript != null)
				{
					nextPlanetRadius = nextPlanetScript.sphereCollider.radius*nextPlanetScript._trans.localScale.x;
					nextPlanetPosition = new Vector2(nextPlanetScript._trans.position.x, nextPlanetScript._trans.position.y);
					nextPlanetOptimalAngle = nextPlanetScript.optimalJumpAngle;
				}
			}
		}
		
		if (removeOldPlanets)
		{
			gameScript.DeleteOldPlanets();
			gameScript.GenerateNewPlanets();
		}

		// Distance is counted in 30-unit steps and only ever grows; x = 905 gives 30. A new best
		// is reported to the leaderboard when the local user is authenticated, and the callback
		// ignores the result.
		int tmpScore = Mathf.FloorToInt(_trans.position.x / 30.0f);
		
		if (tmpScore > currentDistance)
		{
			currentDistance = tmpScore;
			currentDistanceLastGame = currentDistance;
			
			if (tmpScore > GameState.Instance.bestEverDistance)
			{
				GameState.Instance.bestEverDistance = tmpScore;	
				if (Social.localUser.authenticated) Social.ReportScore(GameState.Instance.bestEverDistance, "beyondgravity.distance", success => {});	 
			}
		}
	}
	
	IEnumerator Squash(float squash, float length, GameObject planet)
	{
			float startingTime = Time.time;
			while (Time.time - startingTime < length)
			{
				planet.transform.localScale = new Vector3(1.0f, EaseInOutElastic(Time.time - startingTime, 1.0f, squash, length), 1.0f);
				yield return null;
			}
	}
	
	/// <summary>
	/// Stops the ambience loop while paused, in a dialog or out of the game, and starts it in game
	/// when music is on. The rest only runs in the game state.
	/// </summary>
	void Update() {
		if (GameState.Instance.pauseOn || GameState.Instance.gameOverOn || GameState.Instance.settingsOn || GameState.waitTillNextDialogUp)
		{
			if (ambienceLoopAS.isPlaying)
			{
				ambienceLoopAS.Stop();
				audio.volume = 0.5f;
			}
			
			return;
		}
		
		if (GameState.Instance.currentGameState != gameState.Game && ambienceLoopAS.isPlaying)
		{
			ambienceLoopAS.Stop();
			audio.volume = 0.5f;
		}
		
		if (GameState.Instance.currentGameState == gameState.Game)
		{	
			if (!ambienceLoopAS.isPlaying && GameState.musicOn)
			{
				ambienceLoopAS.Play();
				audio.volume = 0.7f;
			}
			
			// A standing player is turned about the centre by -rotationSpeed·Δt degrees, a 2D
			// rotation matrix. Example: 30°/s at Δt 0.02 moves 0.6° per frame.
			if (!isFlying && !isPreparingToFly)
			{					
				float sinus = Mathf.Sin(-Time.deltaTime * Mathf.Deg2Rad * rotationSpeed);
				float cosinus = Mathf.Cos(-Time.deltaTime * Mathf.Deg2Rad * rotationSpeed);
				
				float x0 = transform.position.x - rotationCentre.x;
				float y0 = transform.position.y - rotationCentre.y;
				
				float x1 = x0 * cosinus - y0 * sinus;
				float y1 = x0 * sinus + y0 * cosinus;
				
				// Angle from +x in radians, on the same basis as optimalJumpAngle.
				float angle = Mathf.Atan2(y1, x1);
				// Atan2(x, y) gives the angle from straight up, so the character stands along the
				// surface normal.
				float degs = -Mathf.Rad2Deg*Mathf.Atan2(x1, y1);
				
				transform.position = new Vector3(x1 + rotationCentre.x, y1 + rotationCentre.y, transform.position.z);
				_trans.localRotation = Quaternion.Euler (new Vector3(0.0f, 0.0f, degs));
				
				// The player is first snapped to the exact optimal angle. PrepareForJump and Jump
				// then run in the same frame, but Jump only launches if PrepareForJump passed its
				// 0.2 s landing guard.
				if (autoJump && Mathf.Abs(optimalJumpAngle - angle) < 0.03f)
				{	
					Vector2 jumpDir = new Vector2(Mathf.Cos(optimalJumpAngle), Mathf.Sin(optimalJumpAngle));
					Vector2 playerPosition = rotationCentre + jumpDir*(rotationRadius + sphereCollider.radius*transform.localScale.x);
					transform.position = new Vector3(playerPosition.x, playerPosition.y, 0.0f);
					
					PrepareForJump();
					Jump();
				}
			}
			else if (!startingJump)
			{
				float degs = -Mathf.Rad2Deg*Mathf.Atan2(velocity.x, velocity.y);
				_trans.localRotation = Quaternion.Euler (new Vector3(0.0f, 0.0f, degs));	
			}
		}
	}
	
	/// <summary>
	/// Freezes the player and collects every remaining pickup. It resets the goals that are not
	/// permanent and starts deadPause by name, which then opens the goals or game-over screen.
	/// </summary>
	public void PlayerDied(float _delay)
	{					
		isDead = true;
		
		trail.time = 0.0f;
		
		gravityMultiplier = 0.0f;
		// Zero jumpSpeed also cancels any translation if the physics step runs again.
		jumpSpeed = 0.0f;
		
		GameState.Instance.deadPauseOn = true;
		
		foreach (KeyValuePair<int, PickupScript> entry in GameScript.pickups)
		{
			entry.Value.pickUpNow();
		}
		
		//NO BEST TRAIL ANIMS
		bestTrail.GetComponent<SpriteRenderer>().enabled = false;
		
		GameState.Instance.resetNonPermGoals();
		StartCoroutine("deadPause", _delay);
	}
	
	/// <summary>
	/// Waits _duration seconds of scaled Time.deltaTime. It shows the goals screen when a goal or
	/// the game was completed; otherwise it stores the pickup count and shows game over.
	/// </summary>
	private IEnumerator deadPause(float _duration)
	{
		float timer = 0.0f;
		while (timer < _duration)
		{
			timer += Time.deltaTime;
			yield return null;
		}
		
		GameState.Instance.deadPauseOn = false;
		
		if (GameState.Instance.goalCompleted || GameState.Instance.gameFinished)
		{
			uiScript.ShowGoalsScreen(true);
		}
		else
		{
			currentPickupsLastGame = currentPickupsToBe;
			uiScript.ShowGameOverScreen(true);
		}
	}
	
	/// <summary>
	/// Starts a crouch, only while standing and more than 0.2 s after landing. startingJump keeps
	/// the player still, isPreparingToFly stops the orbit in Update, and the disc is centred on the
	/// planet at 0.9 of its size.
	/// </summary>
	public void PrepareForJump()
	{
		if (!isFlying && Time.time-landedTime > 0.2f)
		{
			isPreparingToFly = true;
			pickupsCollected = 0;
			
			anim.SetTrigger("PrepareForJump");
			bendKneesAS = GameState.PlayClipAtPoint(bendKneesSfx, _trans.position, 1.0f, 0.7f);
			
			startingJump = true;
			jumpDuration = 0.0f;
				
			jumpSpeed = 3.0f;
			
			jumpTimer.transform.position = rotationCentre;
			
			float planetSize = GameScript.planets[currentPlanetId].GetComponent<PlanetScript>().size;
			jumpTimer.transform.localScale = new Vector3(planetSize*0.9f, planetSize*0.9f, planetSize*0.9f);
			
			jumpTimer.SetBar(0.0f);
			jumpTimer.setVisible(true, false);
			
			GameScript.planets[currentPlanetId].GetComponent<PlanetScript>().setPaused(true);
		}
	}
	
	/// <summary>
	/// Launches only from a crouch: the velocity is 800 units/s along the line from the planet's
	/// centre through the player. jumpStartTime starts the 0.1 s window in which FixedUpdate
	/// ignores planet contact.
	/// </summary>
	public void Jump()
	{
		if (isDead || isGoingToDie)
		{
			return;
		}
		
		if (isPreparingToFly)
		{
			isFlying = true;
			gravityMultiplier = 100.0f;
			pickupsCollected = 0;
			
			if (bendKneesAS != null) bendKneesAS.Stop();
			if (UnityEngine.Random.value > 0.5f) GameState.PlayClipAtPoint(jump1Sfx, _trans.position);
			else GameState.PlayClipAtPoint(jump2Sfx, _trans.position);
			
			jumpStartTime = Time.time;
			
			anim.SetTrigger("Jump");
			startingJump = true;
			jumpDuration = 0.0f;
			
			jumpSpeed = 3.0f;

			// The planet stays paused until FixedUpdate clears startingJump 0.1 s after launch.
			GameScript.planets[currentPlanetId].GetComponent<PlanetScript>().setPaused(true);
			
			trail.time = 0.5f;
			
			jumpTimer.duration = 0.0f;
			jumpTimer.setVisible(false, false);
			
			float x0 = transform.position.x - rotationCentre.x;
			float y0 = transform.position.y - rotationCentre.y;
			
			Vector3 newDir = new Vector3(x0, y0, 0.0f).normalized;
			
			gravityMultiplier = 100.0f;
			velocity = newDir*800.0f;
			
			//SHOW BEST TRAIL ANIMS, if equipped
			if (GameState.upgrades[upgradeId.TrailPrediction].equipped)
			{
				bestTrail.GetComponent<SpriteRenderer>().enabled = true;
				Vector2 jumpDir = new Vector2(Mathf.Cos(nextPlanetOptimalAngle), Mathf.Sin(nextPlanetOptimalAngle));
				bestTrail.transform.position = new Vector3(nextPlanetPosition.x + (jumpDir.x)*(nextPlanetRadius + 45.0f), nextPlanetPosition.y + (jumpDir.y)*(nextPlanetRadius + 45.0f), 0.0f);
				bestTrail.transform.rotation = Quaternion.Euler(0.0f, 0.0f, Mathf.Rad2Deg*nextPlanetOptimalAngle - 90.0f);
			}
			else
			{
				bestTrail.GetComponent<SpriteRenderer>().enabled = false;
			}
			
			GameState.Instance.jumped();
		}
	}
	
	public void JumpAgain()
	{
		// A re-jump is allowed once per flight, or twice with the triple jump upgrade, and not
		// once the fall or death has begun. Both reset on landing.
		if (isFlying && !isDead && !isGoingToDie && (!doubleJumped || (GameState.upgrades[upgradeId.TripleJump].equipped && !tripleJumped)))
		{
            // The first re-jump sets doubleJumped and the second sets tripleJumped.
            if (!doubleJumped) doubleJumped = true;
            else if (!tripleJumped) tripleJumped = true;
			GameState.PlayClipAtPoint(doubleJumpSfx, transform.position);		
			Object.Instantiate(dustParticleSystem, new Vector3(transform.position.x, transform.position.y, transform.position.z-1.0f), Quaternion.identity);
			
			float x0 = 1.0f;
			float y0 = 1.0f;
			
			Vector3 newDir = new Vector3(x0, y0, 0.0f).normalized;
			
			// The velocity is replaced by (1,1) normalised times 800, about 565.7 on each axis, so
			// a re-jump always heads up and right whatever the previous direction.
			velocity = newDir*800.0f;
			
			GameState.Instance.jumped();
			
            // Reports a double or triple jump from the flags just updated.
            if (doubleJumped && !tripleJumped) GameState.Instance.doubleJumped();
            else if (tripleJumped) GameState.Instance.tripleJumped();
		}
	}

	/// <summary>
	/// Only gravity stops; any velocity is kept and still applied by the physics step.
	/// </summary>
	public void Freeze() {
		gravityMultiplier = 0.0f;
	}
	
	/// <summary>
	/// Saves state, destroys the trail and jump timer, flags the camera and UI for reset, then
	/// reruns Start to rebuild the run.
	/// </summary>
	public void Restart() {
		Freeze();
		
		GameState.Instance.Save();
		
		Destroy (trail.gameObject);
		
		jumpTimer.Destroy();
		
		cameraScript.resetPos = true;
		
		uiScript.ResetDistance();
		uiScript.ResetPickups();
		
		Start ();
	}
	
	/// <summary>
	/// Places the player on top of the main planet and then turns it -35° about the planet's
	/// centre, so it stands 35° clockwise from the top, tilted by -35°. The local rotationRadius
	/// shadows the field, so only rotationCentre is changed on the object.
	/// </summary>
	public void MoveToMainPlanet()
	{
		GetComponentInChildren<PlayerCharacterScript>().Refresh ();
		
		float angle = -35.0f;
		
		rotationCentre = new Vector2(GameScript.mainPlanet.transform.position.x + GameScript.mainPlanet.GetComponent<SphereCollider>().center.x*GameScript.mainPlanet.transform.localScale.x, GameScript.mainPlanet.transform.position.y + GameScript.mainPlanet.GetComponent<SphereCollider>().center.y*GameScript.mainPlanet.transform.localScale.y);
		float rotationRadius = GameScript.mainPlanet.GetComponent<SphereCollider>().radius*GameScript.mainPlanet.transform.localScale.x;
		
		Vector2 jump_dir = new Vector2(0.0f, 1.0f);
		
		jump_dir.Normalize();

		Vector2 playerPosition = rotationCentre + jump_dir*(rotationRadius + sphereCollider.radius*transform.localScale.x);
		
		transform.position = new Vector3(playerPosition.x, playerPosition.y, 0.0f);
		
		float sinus = Mathf.Sin(angle * Mathf.Deg2Rad);
		float cosinus = Mathf.Cos(angle * Mathf.Deg2Rad);		
		float x0 = transform.position.x - rotationCentre.x;
		float y0 = transform.position.y - rotationCentre.y;
		float x1 = x0 * cosinus - y0 * sinus;
		float y1 = x0 * sinus + y0 * cosinus;
		// At the top the offset is (0, h), and rotating it gives x1 = h·sin 35° ≈ 0.574h and y1 ≈
		// 0.819h, so degs = -35.
		float degs = -Mathf.Rad2Deg*Mathf.Atan2(x1, y1);
		
		transform.position = new Vector3(x1 + rotationCentre.x, y1 + rotationCentre.y, transform.position.z);
		transform.localRotation = Quaternion.Euler (new Vector3(0.0f, 0.0f, degs));
	}
	
	public void RefreshUpgrades()
	{
		GetComponentInChildren<PlayerCharacterScript>().Refresh();
	}
	
	/// <summary>
	/// Fires the JumpNow animator trigger with no change to motion state.
	/// </summary>
	public void SetJumpAnim()
	{
		anim.SetTrigger("JumpNow");
	}
	
	/// <summary>
	/// Resets the animator and refreshes the child character's appearance.
	/// </summary>
	public void ResetAnim()
	{
		print ("anim reset");
		anim.SetTrigger("Reset");
		GetComponentInChildren<PlayerCharacterScript>().Refresh();
	}
}
