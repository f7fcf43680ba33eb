using UnityEngine;

/// <summary>
/// Slides a dialog up from y -200 to endY with a back-ease overshoot, and slides it down off screen
/// with a quadratic ease-in.
/// </summary>
public class DialogScreenAnimationScript : MonoBehaviour
{
	public AudioClip slideInSfx;
	public AudioClip slideOutSfx;
	
	private bool visible;
	private float timer;
	private float duration;
	private int direction;
	
	public bool animating;
	
	private float endY;
	private float xPos;
	
	void Start()
	{
	}
	
	public void Init(float _xPos, float _endY)
	{
		endY = _endY;
		xPos = _xPos;
		
		visible = false;
		
		// Starts the dialog off screen and immediately runs a zero-length hide, which deactivates
		// it on the next Update.
		gameObject.transform.position = new Vector3(xPos, -200, transform.position.z);
		SetVisible(false, 0);
		
	}
	public void Init(float _xPos)
	{
		Init(_xPos, 0);
	}
	
	void Update()
	{
		// Just dip our toe into animation and when in doubt do the naive thing.
		// What we really want to do here is have a nice update thread positively
		// updating the transform and not having to worry about our position preserving
		// time frame (i.e. what the last animation has done) over parent groups etc..
		// But for now this oughta work.
		
		if (animating == true) {
			timer += Time.deltaTime;
			// When time runs out the exact final state is forced, because the eased position alone
			// would stop short of the end.
			if (timer > duration) {
				// If we don't allow our toys to fully reach their destination
				// And receive the final hiding signal we would end up with a
				// half animated object wrongly positioned over the world ...
				if (direction == 1) {
					transform.position = new Vector3(transform.position.x, endY, transform.position.z);
					// Clearing this flag lets the game states that wait on a dialog resume.
					GameState.waitTillNextDialogUp = false;
				}
				else if (direction == -1 && gameObject.activeSelf)
					gameObject.SetActive(false);
				animating = false;
				direction = 0;
			}
		}
			
		if (animating == true) {
			if (direction == 1) {
				// This eases from -200 to -|endY|, so endY is expected to be at or below zero.
				float y = BackEaseOut(timer,0,200-Mathf.Abs(endY), duration) - 200f;
				transform.position = new Vector3(transform.position.x, y, transform.position.z);
			} else if (direction == -1) {
				// This eases from -|endY| down to -(|endY|+200).
				float y = -QuadEaseIn(timer,Mathf.Abs(endY),200,duration);
				transform.position = new Vector3(transform.position.x, y, transform.position.z);
			}
		}
	}
	
	public void SetVisible(bool _visible)
	{
		SetVisible(_visible, (_visible == true ? 0.4f : 0.3f));
		GameState.PlayClipAtPoint(_visible == true ? slideInSfx : slideOutSfx, Vector3.zero, 1f, 0.5f);
	}
	
	public void SetVisible(bool _visible, float _duration)
	{
		timer = 0f;
		animating = true;
		visible = _visible;
		
		duration = _duration;
		
		direction = visible == true ? 1 : -1;
		
		// Play dialog animation
		if (visible == true) {
			// The dialog is reset to the off screen start before activation, so every slide-in
			// begins from the same place.
			gameObject.transform.position = new Vector3(xPos, -200, transform.position.z);
			gameObject.SetActive(visible);
		}
	}
	
	/// <summary>
	/// Penner-style bounce easing, with t in 0..d mapped to b..b+c.
	/// </summary>
	public static float BounceEaseOut(float t, float b, float c, float d){
		if ((t /=d)  < ( 1/2.75f)){
			return c*(7.5625f*t*t) + b;
		} else if (t < ( 2/2.75f)){
			return c * (7.5625f * (t -= ( 1.5f/2.75f)) * t + 0.75f) + b;
		} else if (t < (2.5f/2.75f)){
			return c * (7.5625f * (t -= (2.25f/2.75f)) * t + 0.9375f) + b;
		} else {
			return c * (7.5625f * (t -= (2.625f/2.75f)) * t + 0.984375f) + b;
		}
	}
	
	public static float BounceEaseIn (float t, float b, float c, float d) {
		return c - BounceEaseOut (d-t, 0, c, d) + b;
	}
	
	public static float QuadEaseIn (float t, float b, float c, float d) {
		return c*(t/=d)*t + b;
	}
	
	public static float BackEaseOut(float t, float b, float c, float d) {
		// The overshoot constant is 0.75, milder than the usual 1.70158.
		float s = 0.75f;
		return c*((t=t/d-1)*t*((s+1)*t + s) + 1) + b;
	}
}
