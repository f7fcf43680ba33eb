/*
 * Draws a parallax background and zooms its camera along with the main camera. On low-performance
 * devices one textured object is used, and its texture offset follows the camera. Otherwise Start
 * builds three sprite layers, each from two copies placed side by side, and Update places them
 * every frame: the first two from the camera's x position and the third from elapsed time. Shake
 * adds a decaying wobble to every piece. MultiplierChanged forwards to the star objects that Start
 * creates.
 */
using UnityEngine;

public class BackgroundScript : MonoBehaviour {
	
	/// <summary>
	/// Layers 0 and 1 multiply the camera's x position by their factor. Layer 2's value is a speed
	/// in units per second, applied with Time.deltaTime.
	/// </summary>
	private float[] layer_speed = new float[3] { 0.03f, 0.02f, 2f }; //0.3, 0.2, 0 works well for simpleSky, 0.03f, 0.02f, 2f works well for nebulous darkness
	/// <summary>
	/// Current x of each layer's left tile; the right tile always sits one layer_width further
	/// right.
	/// </summary>
	private float[] layer_position = new float[3];
	private float[] layer_position_y = new float[3];
	private float[] layer_width = new float[3];
	/// <summary>
	/// Indexed [layer, tile]: tile 0 is the left copy and tile 1 the right copy of the same sprite.
	/// It is only allocated on the full-detail path.
	/// </summary>
	private Transform[,] background_layer;
	
	public Transform b04;
	private Vector3 b04_original_transform;
	
	public Transform b05;
	private Vector3 b05_original_transform;
	private Material b05Material;
	
	private CameraScript cam;
	private Transform camTransform;
	
	private Color bgColor;
	private float bgAlpha;
	private float scale;
	
	private bool starsInited;
	/// <summary>
	/// Sized from star_count, which as a static field is already 100 when this instance field is
	/// initialised.
	/// </summary>
	private StarScript[] stars = new StarScript[star_count];
	private static int star_count=100;
	
	private bool isShaking;
	private Vector3 shakeOffset = Vector3.zero;
	private float shakeTimer;
	private float shakeDuration;
	
	/// <summary>
	/// Each component is +1 or -1, chosen again on each Shake call, and flips the sign of the
	/// offset on that axis.
	/// </summary>
	private Vector2 m_shakeStartDir;
	private float m_shakeFrequency;
	private float m_shakeBounds;
	
	Vector3[] layer_scale;
	// Use this for initialization
	void Start () {
		scale = Screen.height/768f;
		Debug.Log("scale = "+scale);
		isShaking = false;
		shakeTimer = 0f;
		shakeOffset = Vector3.zero;
		shakeDuration = 0;
		m_shakeFrequency = 0f;
		m_shakeBounds = 0;
		
		cam = GameScript.MainCamera.GetComponent<CameraScript>();
		camTransform = cam.transform;
		
		// The two branches set up different state: b05Material only on the low-performance path,
		// and background_layer and the stars only on the other. Update branches on the same flag
		// to match.
		if (GameState.lowPerformanceDevice) {
			b04.gameObject.SetActive(false);
			b05.gameObject.SetActive(true);
			b05Material = b05.renderer.material;
			b05_original_transform = b05.position;
		} else {
			b04.gameObject.SetActive(true);
			b05.gameObject.SetActive(false);
			bgAlpha = 1f;
			background_layer = new Transform[3,2];
			layer_scale = new Vector3[3];
			
			// Each layer is two instances of one prefab placed edge to edge, the first at -width
			// and the second at 0. Together they span from -width to +width around this object.
			GameObject background_layer_go = (GameObject)Instantiate(Resources.Load("b01"));
			background_layer[0,0] = background_layer_go.transform;
			
			background_layer_go = (GameObject)Instantiate(Resources.Load("b01"));
			background_layer[0,1] = background_layer_go.transform;
			
			layer_scale[0] = background_layer[0,0].localScale;
			
			background_layer[0,0].parent=this.transform;
			background_layer[0,1].parent=this.transform;
			
			// Width is read from the sprite's world bounds after parenting, so any scale inherited
			// from this transform is included.
			layer_width[0] = background_layer[0,0].GetComponent<SpriteRenderer>().bounds.size.x;
			background_layer[0,0].localPosition = new Vector3(-layer_width[0], background_layer[0,0].localPosition.y, background_layer[0,0].localPosition.z);
			background_layer[0,1].localPosition = new Vector3(0, background_layer[0,0].localPosition.y, background_layer[0,0].localPosition.z);
			
			// The base y is kept so Update can add shake to a fixed value rather than to last
			// frame's shaken position.
			layer_position_y[0] = background_layer[0,0].localPosition.y;
			
			background_layer_go = (GameObject)Instantiate(Resources.Load("b02"));
			background_layer[1,0] = background_layer_go.transform;
			
			background_layer_go = (GameObject)Instantiate(Resources.Load("b02"));
			background_layer[1,1] = background_layer_go.transform;
			
			layer_scale[1] = background_layer[1,0].localScale;
			
			background_layer[1,0].parent=this.transform;
			background_layer[1,1].parent=this.transform;
			
			layer_width[1] = background_layer[1,0].GetComponent<SpriteRenderer>().bounds.size.x;
			background_layer[1,0].localPosition = new Vector3(-layer_width[1], background_layer[1,0].localPosition.y, background_layer[1,0].localPosition.z);
			background_layer[1,1].localPosition = new Vector3(0, background_layer[1,0].localPosition.y, background_layer[1,0].localPosition.z);
			
			layer_position_y[1] = background_layer[1,0].localPosition.y;
			
			background_layer_go = (GameObject)Instantiate(Resources.Load("b03"));
			background_layer[2,0] = background_layer_go.transform;
			
			background_layer_go = (GameObject)Instantiate(Resources.Load("b03"));
			background_layer[2,1] = background_layer_go.transform;
			
			layer_scale[2] = background_layer[2,0].localScale;
			
			background_layer[2,0].parent=this.transform;
			background_layer[2,1].parent=this.transform;
			
			layer_width[2] = background_layer[2,0].GetComponent<SpriteRenderer>().bounds.size.x;
			background_layer[2,0].localPosition = new Vector3(-layer_width[2], background_layer[2,0].localPosition.y, background_layer[2,0].localPosition.z);
			background_layer[2,1].localPosition = new Vector3(0, background_layer[2,0].localPosition.y, background_layer[2,0].localPosition.z);
			
			layer_position_y[2] = background_layer[2,0].localPosition.y;
			
			b04_original_transform = b04.position;
			
			//stars
			
			GameObject b = new GameObject("backgroundStars");
			
			// The stars go under a new root object, not under this transform.
			for (int i=0; i<star_count; i++) {
				GameObject star_go = (GameObject)Instantiate(Resources.Load("Star"));
				star_go.transform.parent = b.transform;
				stars[i] = star_go.GetComponent<StarScript>();
			}
			
			// MultiplierChanged checks this flag, because on low-performance devices the stars
			// array holds no objects.
			starsInited = true;
		}
	}
	
	void Update () {
		if (isShaking) {
			shakeTimer += Time.deltaTime;
			if (shakeTimer > shakeDuration) {
				isShaking = false;
				shakeOffset = Vector3.zero;
			} else {
				float percentComplete = shakeTimer / shakeDuration;
				// The frequency ramps from the given value to four times it while the amplitude
				// falls linearly to zero. The y axis runs at twice the x frequency. For bounds 10,
				// at half the duration the amplitude is 5.
				float dampenedFrequency = Mathf.Lerp(m_shakeFrequency, 4f*m_shakeFrequency, percentComplete);
				Vector2 sinc = new Vector2(Mathf.Lerp(m_shakeBounds,0f,percentComplete) *Mathf.Sin(shakeTimer*dampenedFrequency), Mathf.Lerp(m_shakeBounds,0f,percentComplete)*Mathf.Sin(shakeTimer*dampenedFrequency*2f));
				
				// generate the shake offset
				shakeOffset = new Vector3(sinc.x*m_shakeStartDir.x, sinc.y*m_shakeStartDir.y, 0f);
			} 
		}
		
		
		// The main camera's zoom ratio is clamped to 0.5..1. A ratio of 0.5 gives a target size of
		// 77 * 1.0 = 77, and 0.6 gives 77 * 0.9 = 69.3. At 1 the factor 0.5 is clamped up to 0.85,
		// giving 65.45. The size then eases toward the target at a rate of 9.6 per second.
		float bg_zoom = Mathf.Clamp(cam.bg_zoom/cam.cam_scale, 0.5f, 1f);
		float targetCameraSize = 77f * Mathf.Clamp(1 - bg_zoom + 0.5f, 0.85f, 1f);
		camera.orthographicSize = Mathf.Lerp(camera.orthographicSize, targetCameraSize, 4f*2.4f*Time.deltaTime);
		
		if (GameState.lowPerformanceDevice) {
			
			// The offset is in texture coordinates and follows the camera x at a very small
			// factor, so the texture scrolls while the object stays in place.
			float offset = camTransform.position.x*0.0001f;
			
			b05Material.mainTextureOffset = new Vector2(offset, 0);
			b05.position = new Vector3(b05_original_transform.x + shakeOffset.x*0.3f, b05_original_transform.y + shakeOffset.y*0.3f, b05_original_transform.z);
			
		} else {
			
			// The camera x is scaled by the layer factor, then wrapped by whole layer widths. For
			// camera x 1000, factor 0.03 and width 20, the raw position is -30; d is 30, times is
			// 1, and the position becomes -10. A non-negative position gives times of zero or less
			// and is left as it is.
			layer_position[0] = (-(camTransform.position.x*layer_speed[0]))+shakeOffset.x*0.3f;
			
			float d =-layer_position[0];
			int times = Mathf.FloorToInt(d/layer_width[0]);
			
			if (times>0) {
				layer_position[0] = layer_position[0]+(layer_width[0]*times);
			}
			
			background_layer[0,0].localPosition = new Vector3(layer_position[0], layer_position_y[0]+shakeOffset.y*0.3f, background_layer[0,0].localPosition.z);
			background_layer[0,1].localPosition = new Vector3(layer_position[0]+layer_width[0], layer_position_y[0]+shakeOffset.y*0.3f, background_layer[0,0].localPosition.z);
			
			layer_position[1] = (-(camTransform.position.x*layer_speed[1]))+shakeOffset.x*0.3f;
			
			d =-layer_position[1];
			times = Mathf.FloorToInt(d/layer_width[1]);
			
			if (times>0) {
				layer_position[1] = layer_position[1]+(layer_width[1]*times);
			}
			
			background_layer[1,0].localPosition = new Vector3(layer_position[1], layer_position_y[1]+shakeOffset.y*0.3f, background_layer[1,0].localPosition.z);
			background_layer[1,1].localPosition = new Vector3(layer_position[1]+layer_width[1], layer_position_y[1]+shakeOffset.y*0.3f, background_layer[1,0].localPosition.z);
			
			// Layer 2 drifts left at its speed, independent of the camera. The accumulated value
			// is stored without shake, and shake is added only when the tiles are placed.
			layer_position[2] = layer_position[2] - (layer_speed[2]*Time.deltaTime);
			
			d =-layer_position[2];
			times = Mathf.FloorToInt(d/layer_width[2]);
			
			if (times>0) {
				// Moves back by one width once the layer has drifted a full width or more to the
				// left.
				layer_position[2] = layer_position[2]+(layer_width[2]);
			}
			
			background_layer[2,0].localPosition = new Vector3(layer_position[2]+shakeOffset.x*0.3f, layer_position_y[2]+shakeOffset.y*0.3f, background_layer[2,0].localPosition.z);
			background_layer[2,1].localPosition = new Vector3(layer_position[2]+shakeOffset.x*0.3f+layer_width[2], layer_position_y[2]+shakeOffset.y*0.3f, background_layer[2,0].localPosition.z);
			
			// b04 stays at its start position apart from 30% of the shake offset, the same share
			// the layers use.
			b04.position = new Vector3(b04_original_transform.x + shakeOffset.x*0.3f, b04_original_transform.y + shakeOffset.y*0.3f, b04_original_transform.z);
			
		}
	}
	
	/// <summary>
	/// Adds 0.2 per call and starts again from 0 once the value has reached 1 or more.
	/// </summary>
	public void setBgColorAlpha() {
		if (bgAlpha>=1f) bgAlpha = 0;
		
		bgAlpha+=0.2f;
	}
	
	/// <summary>
	/// Restarts any shake in progress with the new settings, and does nothing while shaking is off
	/// in GameState. Update decays the shake over _duration seconds.
	/// </summary>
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
	
	public void SetBackground(int _bgId) {
		b04.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/shop01");
	}
	
	/// <summary>
	/// Passes the multiplier to every star, or does nothing if the stars were never created.
	/// </summary>
	public void MultiplierChanged(int _multiplier) {
		if (starsInited == true) {
			for (int i=0; i<stars.Length; i++) {
				stars[i].SetMultiplier(_multiplier);
			}
		}
	}
	
}
