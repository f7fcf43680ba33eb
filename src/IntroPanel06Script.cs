using UnityEngine;

public class IntroPanel06Script : MonoBehaviour {
	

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
				// Frequency climbs to four times its start while the amplitude decays to zero over
				// the duration.
				float Frequency = Mathf.Lerp(m_shakeFrequency, 4*m_shakeFrequency, shakeValuePercent);
				Vector2 shake = new Vector2(Mathf.Lerp(m_shakeBounds, 0f, shakeValuePercent) * Mathf.Sin(shakeTimer*Frequency),
			                            Mathf.Lerp(m_shakeBounds, 0f, shakeValuePercent) * Mathf.Sin(shakeTimer*Frequency*2));
				shakeOffset =  new Vector3(shake.x*m_shakeStartDir.x, shake.y*m_shakeStartDir.y, 0);
			}
			// Shaking offsets the viewport origin; after the duration ends it is reset to (0, 0)
			// once.
			gameObject.camera.rect = new Rect(shakeOffset.x, shakeOffset.y, 1f,1f);
		}
	}
	
	/// <summary>
	/// Shakes the camera.
	/// </summary>
	public void ShakeCamera(){
		// A long, faint shake of 10 s and amplitude 0.01, meant to be ended early with
		// StopCameraShake.
		Shake(15, 0.01f, 10f);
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
		m_shakeStartDir = new Vector2(Random.value>0.5f ? 1f : -1f, Random.value>0.5f ? 1f : -1f);
	}
	
	/// <summary>
	/// Stops the shaking.
	/// </summary>

	public void StopCameraShake(){
		// Update skips its body once isShaking is false, so the viewport is reset here.
		isShaking = false;
		shakeTimer = 0;
		shakeDuration = 0;
		gameObject.camera.rect = new Rect(0f, 0f, 1f,1f);
	}
}
