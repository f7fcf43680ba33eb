/*
 * Shakes this object's camera by moving its viewport rect. ShakeCamera starts a fixed shake.
 * Update then shifts the rect each frame until the timer passes the duration, and afterwards sets
 * it back to the origin.
 */
using UnityEngine;

public class IntroPanel04Script : MonoBehaviour {
	
	private CameraScript cam;
	private bool isShaking;
	private float shakeTimer;
	private float shakeDuration;
	private Vector2 m_shakeStartDir;
	private float m_shakeFrequency;
	private float m_shakeBounds;
	private Vector3 shakeOffset = Vector3.zero;
	
	// Use this for initialization
	void Start () {
		isShaking = false;
	}
	
	void Update(){
		if(isShaking){
			shakeTimer+=Time.deltaTime;
			if(shakeTimer>shakeDuration){
				isShaking = false;
				shakeOffset = Vector3.zero;
			}else{
				float shakeValuePercent = shakeTimer/shakeDuration;
				// Frequency climbs from 1x to 4x while the amplitude fades to zero, and y
				// oscillates at twice the rate of x.
				float Frequency = Mathf.Lerp(m_shakeFrequency, 4*m_shakeFrequency, shakeValuePercent);
				Vector2 shake = new Vector2(Mathf.Lerp(m_shakeBounds, 0f, shakeValuePercent) * Mathf.Sin(shakeTimer*Frequency),
			                            Mathf.Lerp(m_shakeBounds, 0f, shakeValuePercent) * Mathf.Sin(shakeTimer*Frequency*2));
				shakeOffset =  new Vector3(shake.x*m_shakeStartDir.x, shake.y*m_shakeStartDir.y, 0);
			}
			// This also runs on the final frame, so the rect returns to (0,0).
			gameObject.camera.rect = new Rect(shakeOffset.x, shakeOffset.y, 1f,1f);
		}
	}
	
	/// <summary>
	/// Shakes the camera.
	/// </summary>
	public void ShakeCamera(){
		Shake(15, 0.025f, 0.9f);
	}

	/// <summary>
	/// Shake the camera background camera.
	/// </summary>
	/// <param name="_frequency">_frequency.</param>
	/// <param name="_bounds">_bounds.</param>
	/// <param name="_duration">_duration.</param>
	private void Shake(float _frequency, float _bounds, float _duration){
		isShaking= true;
		shakeTimer = 0;
		shakeDuration = _duration;
		m_shakeBounds = _bounds;
		m_shakeFrequency = _frequency;
		// A random sign on each axis changes the first direction of movement from one shake to the
		// next.
		m_shakeStartDir = new Vector2(Random.value>0.5f ? 1f : -1f, Random.value>0.5f ? 1f : -1f);
	}
}
