/*
 * Moves and zooms the main camera each frame to frame the player, its current orbit, the next
 * planet and the pickups, easing toward that framing. Outside the Game state it centres on the
 * origin with a fixed size. Shake adds a decaying offset after the easing. bg_zoom eases alongside
 * the size, and BackgroundScript reads it together with cam_scale to zoom the background.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour {
	
	public Transform _trans;
	public BoxCollider resetButton;
	
	public float cam_scale;
	public float bg_zoom;
	
	public Camera cam;
	
	private bool isShaking;
	private Vector3 shakeOffset = Vector3.zero;
	private float shakeTimer;
	private float shakeDuration;
	
	private Vector2 m_shakeStartDir;
	private float m_shakeFrequency;
	private float m_shakeBounds;
	
	public bool resetPos;
	
	
	PlayerScript player;

	void Awake () {
		_trans = transform;
		
		// cam_scale is the screen height relative to 768 pixels.
		cam_scale = Screen.height/768f;
		cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		cam.orthographicSize = Screen.height * cam_scale;
		bg_zoom = cam_scale;
	}
	// Use this for initialization
	void Start () {
		isShaking = false;
		shakeTimer = 0;
		shakeOffset = Vector3.zero;
		shakeDuration = 0;
		m_shakeFrequency = 0f;
		m_shakeBounds = 0;
		
		resetPos = false;
		
		player = GameObject.FindWithTag("Player").GetComponent<PlayerScript>();
	}
	
	void FixedUpdate () {
		
	}
	
	void Update () {
		if (isShaking) {
			shakeTimer += Time.deltaTime;
			if (shakeTimer > shakeDuration) {
				isShaking = false;
				shakeOffset = Vector3.zero;
			} else {
				float percentComplete = shakeTimer / shakeDuration;
				float dampenedFrequency = Mathf.Lerp(m_shakeFrequency, 4f*m_shakeFrequency, percentComplete);
				Vector2 sinc = new Vector2(Mathf.Lerp(m_shakeBounds,0f,percentComplete) *Mathf.Sin(shakeTimer*dampenedFrequency), Mathf.Lerp(m_shakeBounds,0f,percentComplete)*Mathf.Sin(shakeTimer*dampenedFrequency*2f));
				
				// generate the shake offset
				shakeOffset = new Vector3(sinc.x*m_shakeStartDir.x, sinc.y*m_shakeStartDir.y, 0f);
			} 
		}
		
		
		if (GameState.Instance.currentGameState != gameState.Game) {
			_trans.position = new Vector3(0f + shakeOffset.x, 0f + shakeOffset.y, -100);	
			// Screen.height / (Screen.height/768) * 0.5 comes to 384 at any resolution, as long as
			// cam_scale keeps its Awake value.
			cam.orthographicSize = Screen.height/cam_scale * 0.5f;
			resetPos = false;
			return;
		}
			
		float minPaddingY = 60f;
		float minPaddingX = 60f;
		float farPaddingX = 60;
		
		float farPadding = 150;

		float fingerY = player.nextPlanetPosition.y;
		if (player.isFlying) {
			// While flying, the frame reaches three collider radii plus padding below the player.
			fingerY = player._trans.position.y-player.sphereCollider.radius*player._trans.localScale.x*3f - minPaddingY;
		}
		// During the death pause the box is rebuilt around the player alone, with three times the
		// padding.
		if (GameState.Instance.deadPauseOn) {
			fingerY = player._trans.position.y;
		}
		
		// botY and targetHeight bound the lowest and highest points that must stay in view, with
		// 60 units of padding.
		float botY = Mathf.Min(player.minPickupY, player.rotationCentre.y - player.rotationRadius, player.nextPlanetPosition.y, fingerY) - minPaddingY;
		if (GameState.Instance.deadPauseOn) {
			botY = fingerY - minPaddingY*3f;
		}

		float targetHeight = 
			Mathf.Max(player.maxPickupY, player.rotationCentre.y + player.rotationRadius, player.nextPlanetPosition.y, fingerY) + minPaddingY - botY;
		if (GameState.Instance.deadPauseOn) {
			targetHeight = fingerY + minPaddingY*3f - botY;
		}
		
		float pHeight = targetHeight;
		
		float fingerX = player.nextPlanetPosition.x + player.nextPlanetRadius + farPadding;
		if (player.isFlying) {
			fingerX = player._trans.position.x + ((player._trans.position.x > player.rotationCentre.x) ? 1 : -1) * player.sphereCollider.radius*player._trans.localScale.x*3f +
				((player._trans.position.x > player.rotationCentre.x) ? farPadding : -farPaddingX);
		}
		if (GameState.Instance.deadPauseOn) {
			fingerX = player._trans.position.x;
		}
		
		float leftX = Mathf.Min(fingerX, player.rotationCentre.x - player.rotationRadius - farPaddingX);
		if (GameState.Instance.deadPauseOn) {
			leftX = fingerX - farPaddingX*3f;
		}
		float targetWidth = Mathf.Max(player.nextPlanetPosition.x + player.nextPlanetRadius + farPadding, fingerX) - leftX;
		if (GameState.Instance.deadPauseOn) {
			targetWidth = fingerX + farPadding*3f - leftX;
		}
		
		float pWidth = targetWidth;
		
		// Pixels per world unit that fit the box on both axes. For a 1024x768 screen and a
		// 2000x1000 box, min(0.512, 0.768) gives 0.512.
		float targetCameraSize = Mathf.Min(Screen.width/pWidth, Screen.height/pHeight);
		
		// A lower bound on pixels per unit, half the screen width over 1024, limits how far the
		// camera zooms out.
		targetCameraSize = Mathf.Max(targetCameraSize, (Screen.width/1024f)  * 0.5f);
		
		float tempBgZoom = targetCameraSize / 1.333f;
		
		// Recomputed to the area actually visible at that scale. The box's left and bottom edges
		// stay anchored, and any spare space goes to the right and top.
		pWidth = Screen.width/targetCameraSize;
		pHeight = Screen.height/targetCameraSize;

		Vector3 targetPosition = new Vector3(leftX+ pWidth*0.5f, botY+pHeight*0.5f, -100);
		
		if (GameState.Instance.deadPauseOn) {
			targetPosition = new Vector3(leftX-farPaddingX*2 + pWidth*0.5f, botY+pHeight*0.5f, -100);
		}
		
		// The orthographic size is half the visible height in world units: 768*0.5/0.512 = 750 in
		// the example above.
		float calcCamSize = Screen.height*0.5f * (1f/targetCameraSize);
		// While resetPos is set, size, bg_zoom and position jump straight to their targets for
		// that frame. The flag is cleared at the end of Update.
		if (!resetPos) {
			calcCamSize = Mathf.Lerp(cam.orthographicSize, calcCamSize, 4f*2.4f*Time.deltaTime);
			bg_zoom = Mathf.Lerp(bg_zoom, tempBgZoom, 4f*2.4f*Time.deltaTime);
		}
		
		if (!resetPos)
		if (Vector3.Distance(_trans.position, targetPosition) > 1f) {
			// Eases faster while flying. Within 1 unit of the target, the camera goes straight to
			// it.
			targetPosition = Vector3.Lerp(_trans.position, targetPosition, (player.isFlying ? 12f : 4.8f)*Time.deltaTime);
		}
		
		targetPosition += shakeOffset;
		
		//Set transform
		_trans.position = targetPosition;
		cam.orthographicSize =calcCamSize;
		resetPos = false;
	}
	
	public void Shake(float _frequency, float _bounds, float _duration) {
		if (GameState.shakeOn == true) {
			// Set up current state
			isShaking = true;
			shakeTimer = 0f;
			shakeDuration = _duration;
			m_shakeBounds = _bounds;
			m_shakeFrequency = _frequency;
			
			m_shakeStartDir = new Vector2(Random.value>0.5f ? 1f:-1f, Random.value>0.5f ? 1f:-1f);
		}
	}
}
