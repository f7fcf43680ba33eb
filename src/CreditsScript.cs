/*
 * Scrolls the credits label upward while credits are on, and wraps it back below the screen once
 * it has fully left the top. Init needs the UIScript on GameScript.UICamera for cam_scale. Start
 * measures the label height used in the wrap test.
 */
using UnityEngine;

public class CreditsScript : MonoBehaviour
{	
	Transform _trans;
	public float creditsOffset;
	public float creditsSpeed;
	public SpriteRenderer darkBackround;
	public Transform creditsLabel;
	private UIScript uiscript;
	private float creditsHeight;
	
	void Awake() {
		_trans = transform;		
	}
	void Start () {
		Init();
		// Height in world units: the text mesh bounds times the label's y scale.
		creditsHeight = creditsLabel.GetComponent<tk2dTextMesh>().GetEstimatedMeshBoundsForString(creditsLabel.GetComponent<tk2dTextMesh>().text).size.y * creditsLabel.transform.localScale.y;
	}
	
	void Update () {
		if (GameState.Instance.creditsOn) {
			creditsOffset += Time.deltaTime * creditsSpeed;
			// Wraps once the offset has passed 51% of the screen height above the centre plus the
			// label's own height.
			if (creditsOffset > Screen.height * 0.51f/uiscript.cam_scale + creditsHeight) {
				creditsOffset = -Screen.height * 0.51f/uiscript.cam_scale;
			}
			_trans.position = new Vector3(_trans.position.x, creditsOffset, _trans.position.z);
		}
	}
	
	/* ---------------------------------------------------------
     * Public methods
    	--------------------------------------------------------- */
	public void Init() {
		uiscript = GameScript.UICamera.GetComponent<UIScript>();
		creditsSpeed = 20f;
		creditsOffset = -Screen.height * 0.51f/uiscript.cam_scale;
		_trans.position = new Vector3(0, creditsOffset, _trans.position.z);
	}
	
	public void TurnOn () {
		darkBackround.enabled = true;
		// Dims the screen behind the credits with a backdrop at 60% opacity.
		darkBackround.color = new Color(1f,1f,1f,0.6f);		
	}
	
	public void TurnOff () {
		darkBackround.color = new Color(1f,1f,1f,0f);
		darkBackround.enabled = false;
	}
}
