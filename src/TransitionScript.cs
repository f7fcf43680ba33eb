/*
 * Sweeps a full-screen sprite diagonally across the UI view as a scene transition. Start sizes the
 * sprite to twice the camera's view and parks it off-screen at the top right. Fade with fadeIn
 * slides it from the top right down to cover the screen and then loads nextScene. Fade without it
 * slides the sprite from the bottom left back off to the top right and parks it. Fade relies on
 * the scene size set in Start.
 */
using UnityEngine;

public class TransitionScript : MonoBehaviour
{
	private bool visible;
	private float timeStarted;
	private float duration;
	private bool fadeIn;
	private string nextScene;
	private float sceneWidth;
	private float sceneHeight;
	private Vector2 Speed;
	
	// Use this for initialization
	void Start ()
	{
		visible = false;
		fadeIn = true;
		duration = 0;
		
		Camera uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
		
		float cameraHeight = (uiCamera.orthographicSize * 2);
		float cameraWidth = cameraHeight * Screen.width / Screen.height;
		sceneWidth = cameraWidth;
		sceneHeight = cameraHeight;
		
		tk2dSprite sprite = GameObject.FindWithTag("Transition").GetComponent<tk2dSprite>();
		// The sprite's own scale cancels out, so the x scale becomes 2·cameraWidth/1024, sized for
		// 1024×768 artwork.
		sprite.scale = new Vector3 (2 * sprite.scale.x * cameraWidth / (1024 * sprite.scale.x), 2 * sprite.scale.y * cameraHeight / (768 * sprite.scale.y), sprite.scale.z);
		transform.position = new Vector3 (1.5f * cameraWidth, 1.5f * cameraHeight, transform.position.z);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (visible) {
			
			// When the duration has passed, a fade-in loads the next scene and a fade-out re-parks
			// the sprite; either way the motion stops.
			if (Time.time - timeStarted > duration) {
				if (fadeIn) {
					Application.LoadLevel( nextScene );
				} else {
					transform.position = new Vector3 (1.5f * sceneWidth, 1.5f * sceneHeight, transform.position.z);
				}
				visible = false;
			} else {
				transform.position = new Vector3( transform.position.x + Time.deltaTime*Speed.x, transform.position.y + Time.deltaTime*Speed.y, transform.position.z);
			}
		}
	}
	
	public void Fade(bool _fadeIn, float _duration, string _nextScene) {
		fadeIn = _fadeIn;
		timeStarted = Time.time;
		duration = _duration;
		visible = true;
		
		nextScene = _nextScene;
		
		if (fadeIn) {
			transform.position = new Vector3 (1.5f*sceneWidth, 1.5f*sceneHeight, transform.position.z);
			// Both directions cover a 2W by 2H offset over the duration, e.g. W 200 over 0.5 s
			// moves 800 units per second.
			Speed = new Vector2(-2*sceneWidth / duration, -2*sceneHeight / duration);
		} else {
			transform.position = new Vector3 (-0.5f*sceneWidth, -0.5f*sceneHeight, transform.position.z);
			Speed = new Vector2(2*sceneWidth / duration, 2*sceneHeight / duration);
		}
	
	}
}
