/*
 * Shows a bar that fills and brightens over maxDuration seconds while visible, and resets the tint
 * when hidden; setVisible has no effect until Start has run.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour {
	
	public bool visible;
	private MeshRenderer mr;
	private SpriteRenderer sr;
	private bool initialised;
	private float startTime;
	public float duration;
	public float maxDuration = 3f;

	// Use this for initialization
	void Start () {
		mr = GetComponent<MeshRenderer>();
		initialised = true;
		ResetTintColor();
		setVisible(visible, true);
	}

	void ResetTintColor(){
		renderer.material.SetColor("_TintColor", new Color(0f, 0f, 0f, 0f));
	}
	
	// Update is called once per frame
	void Update () {
		if(visible){
			duration = Time.time - startTime;
			// RGB rises to 0.5 and alpha to 1 as duration reaches maxDuration, and this tint is
			// not clamped beyond that.
			renderer.material.SetColor("_TintColor", new Color((duration/maxDuration)*0.5f, (duration/maxDuration)*0.5f, (duration/maxDuration)*0.5f, duration/maxDuration));
			SetBar(duration/maxDuration);
		}
	}
	
	public void SetBar(float v){
		float offset = 0;
		// Maps the clamped input to a texture offset of 0 to 0.5, so v=0.6 gives 0.3.
		offset = Mathf.Clamp01(v)/2;
		renderer.material.mainTextureOffset = new Vector2(offset, 0);
	}
	
	public void setVisible(bool _visible, bool force){
		if(!initialised){
			return;
		}
		// force reapplies the state even when it is unchanged, as Start does.
		if(visible!=_visible || force){
			visible = _visible;
			mr.enabled = visible;
			if(visible){
				startTime = Time.time;
				duration = 0f;
			}else{
				ResetTintColor();
			}
		}
	}
	
	public void Destroy(){
		Destroy(gameObject);
	}
	
}
