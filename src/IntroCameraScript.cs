/*
 * Runs the intro sequence on this camera. Awake stretches the black background to the screen's
 * aspect ratio, Start places the tap-to-skip label near the right edge in world units, and
 * StartAnim instantiates the seven intro panel prefabs from Resources. Each frame, Update pulses
 * the skip label for the first 2.5 seconds and applies a fading shake around the starting
 * position. It ends the intro when Escape is pressed or a tap hits the skip label. Ending destroys
 * every panel, hands control to GameScript, switches GameState to the menu and destroys this
 * object.
 */
using UnityEngine;

public class IntroCameraScript : MonoBehaviour {
	
	public float cam_scale;
	public Camera cam;
	public Transform tapToSkip;
	
	// game objects
	GameObject panel01cam;
	GameObject panel02cam;
	GameObject panel03cam;
	GameObject panel04cam;
	GameObject panel05cam;
	GameObject panel06cam;
	GameObject panel07cam;
	
	public Transform BlackBackground;
	
	float timer;
	
	Vector3 originalCamPosition;
	
	private bool isShaking;
	private float shakeTimer;
	private float shakeDuration;

	private Vector3 shakeOffset 		= Vector3.zero;
	private Vector2 m_shakeStartDir;
	
	private float m_shakeFrequency;
	private float m_shakeBounds;
	
	void Awake(){
		
		float deviceScreenRatio = ((float)Screen.height/Screen.width);
		
		// Dividing by the height/width ratio keeps the background's proportions equal to the
		// screen's. For example, a 1080x1920 screen gives a ratio of about 1.78, so a y scale of
		// 10 becomes 11 and x becomes about 6.19.
		BlackBackground.localScale = new Vector3( (BlackBackground.localScale.y * 1.1f)/deviceScreenRatio, 
												 BlackBackground.localScale.y * 1.1f, 
												 1 );
		
		cam = gameObject.camera;
	}
	
	// Use this for initialization
	void Start () {
		
		timer = 0;
		
		isShaking = false;
		shakeTimer = 0;
		shakeOffset = Vector3.zero;
		shakeDuration = 0.0f;
		m_shakeFrequency = 0.0f;
		m_shakeBounds = 0.0f;
		
		originalCamPosition = this.transform.position;
		
		// This is pixels per world unit. For example, a 640-pixel-high screen with
		// orthographicSize 5 gives 64.
		cam_scale = Screen.height / (camera.orthographicSize*2);
		
		// Half the screen width in units, minus a 10-pixel margin. For example, a width of 960 at
		// scale 64 gives 7.5 - 0.156 ≈ 7.34.
		tapToSkip.localPosition = new Vector3( Screen.width*0.5f/cam_scale - 10/cam_scale, tapToSkip.position.y, tapToSkip.position.z );
		
	}
	
	public void StartAnim () {
		
		panel01cam = Instantiate(Resources.Load("IntroPanel01")) as GameObject;
		panel02cam = Instantiate(Resources.Load("IntroPanel02")) as GameObject;
		panel03cam = Instantiate(Resources.Load("IntroPanel03")) as GameObject;
		panel04cam = Instantiate(Resources.Load("IntroPanel04")) as GameObject;
		panel05cam = Instantiate(Resources.Load("IntroPanel05")) as GameObject;
		panel06cam = Instantiate(Resources.Load("IntroPanel06")) as GameObject;
		panel07cam = Instantiate(Resources.Load("IntroPanel07")) as GameObject;
		
	}
	
	void Update () {
		
		timer += Time.deltaTime;
		
		// skip intro on ESC
		if( Input.GetKeyDown(KeyCode.Escape) ) {
			
			// The steps here match the tap path. EndIntro destroys this object, but Unity defers
			// destruction to the end of the frame, so the flag below is still set.
			DisablePanel12();
			DisablePanel34();
			
			GameScript.EnableGameCameras();
			
			SwapPlanets();
			
			GameScript.EndIntro();
			
			EndIntro();

			GameState.Instance.introJustEnded = true;

		}
		
		
		if(isShaking){
	        shakeTimer += Time.deltaTime;
			
			// Past the duration, the offset is zeroed, and the assignment below snaps the camera
			// back to its original position.
			if (shakeTimer > shakeDuration){
	            isShaking = false;
				shakeOffset = Vector3.zero;
			}
			else{
				float normalizedTime = shakeTimer/shakeDuration;
				
				// Frequency rises to four times its start value while the bounds shrink to zero.
				// For example, with ShakeCamera's (15, 5.5, 1) at t=0.5, the frequency is 37.5 and
				// the bounds are 2.75.
				float frequencyModifier = Mathf.Lerp(m_shakeFrequency, 4 * m_shakeFrequency, normalizedTime);
				
				//We want the shake bounds to gradually decrease
				//----------------------------------------------
				float boundsModifier = Mathf.Lerp(m_shakeBounds, 0, normalizedTime);
				
				// Using double the frequency on y traces a figure-eight path.
				Vector2 shakeOffsetMod =
				new Vector2(boundsModifier * Mathf.Sin(shakeTimer * frequencyModifier),
				            boundsModifier * Mathf.Sin(shakeTimer * frequencyModifier * 2));

				
				// Each axis is flipped by the random sign chosen in Shake.
				shakeOffset = new Vector3(shakeOffsetMod.x * m_shakeStartDir.x,
				                          shakeOffsetMod.y * m_shakeStartDir.y,0 );
			}
			
			transform.position = new Vector3(originalCamPosition.x + shakeOffset.x, originalCamPosition.y + shakeOffset.y, originalCamPosition.z);
		}
		
		// skip intro on TAP
		if( Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended) ) { 
			
			// If both a mouse release and a touch exist, the touch ray wins because it is assigned
			// last.
			Ray ray = new Ray(Vector3.zero, Vector3.zero);
			if( Input.GetMouseButtonUp(0) ) {
				ray = camera.ScreenPointToRay(Input.mousePosition);
			}
			if( Input.touchCount > 0 ) {
				ray = camera.ScreenPointToRay(Input.touches[0].position);
			}
			
			RaycastHit hit = new RaycastHit();
			
			if( Physics.Raycast(ray, out hit) ) {
				
				// Only a hit on the skip label's own collider ends the intro.
				if(hit.collider.transform == tapToSkip.transform){
						
					DisablePanel12();
					DisablePanel34();
					
					GameScript.EnableGameCameras();
					
					SwapPlanets();
					
					GameScript.EndIntro();
					
					EndIntro();
					
					GameState.Instance.introJustEnded = true;

				}
					
			}
			
		}
		
		
		if(timer < 2.5f) {
			
			// Alpha oscillates between 0.1 and 0.6.
			tapToSkip.GetComponent<tk2dTextMesh>().color = new Color(1.0f, 1.0f, 1.0f, 0.1f + Mathf.Abs(Mathf.Sin(Time.time*5)*0.5f) );
			
		}else {
			
			tapToSkip.GetComponent<tk2dTextMesh>().color = new Color(1.0f, 1.0f, 1.0f, 0.1f);
			
		}
		
	}
	
	///////////////////////////
	// EVENTS
	///////////////////////////
	
	
	public void StartSfx() {
		GameScript.PlayIntroSfx();
	}
	
	public void DisablePanel12() {
		
		// The null checks let the Disable methods be called more than once, even after the panels
		// are destroyed or were never created.
		if(panel01cam != null) Destroy(panel01cam);
		if(panel02cam != null) Destroy(panel02cam);
		
	}
	
	public void DisablePanel34() {
		
		if(panel03cam != null) Destroy(panel03cam);
		if(panel04cam != null) Destroy(panel04cam);

	}
	
	public void DisablePanel56() {
		
		if(panel05cam != null) Destroy(panel05cam);
		if(panel06cam != null) Destroy(panel06cam);
		
	}
	
	public void DisablePanel7() {
		if(panel07cam != null) Destroy(panel07cam);
	}
	
	public void EnableGameCameras() {
		
		GameScript.EnableGameCameras();
		
	}
	
	public void SwapPlanets() {
		
		GameObject gameScript = GameObject.FindWithTag("GameScript");
		gameScript.GetComponent<GameScript>().SwapPlanets();
	}
	
	/// <summary>
	/// Clears the remaining panels, switches the game to the main menu, shows the main planet, then
	/// removes this camera object.
	/// </summary>
	public void EndIntro() {
		Debug.Log("EndIntro");
		DisablePanel56();
		DisablePanel7();
		
		GameState.Instance.currentGameState = gameState.Menu;
		GameState.Instance.showMainMenuScreen = true;
		
		GameScript.mainPlanet.SetActive(true);

		Debug.Log("showMainMenuScreen = true");
		Destroy(this.gameObject);
	}
	
	public void ShakeCamera () {
		
		Debug.Log("ShakeCamera");
		
		Shake( 15.0f, 5.5f, 1.0f);
	}
	
	public void Shake(float _frequency, float _bounds, float _duration){
		
		isShaking = true;
		shakeTimer = 0;
		shakeDuration = _duration;
		
		m_shakeBounds = _bounds;
		m_shakeFrequency = _frequency;
		// Each axis gets an independent sign of 1 or -1.
		m_shakeStartDir = new Vector2( Random.value > .5f? 1:-1, Random.value > .5f? 1:-1);

	}
	
}
