/*
 * Shows one upgrade in the shop list and turns a tap on it into a purchase or equip request.
 * SetItem fills the icon, description and price from an upgrade and stores its flags. RefreshColor
 * then restyles the row from those flags, and RefreshItem re-reads them from GameState.upgrades.
 * Each frame Update raycasts the pointer from the UI camera to move the highlight. A release on
 * the row counts as a click only if the pointer barely moved since the press, and a click calls
 * GameState.Instance.UpgradeClicked with this row's id.
 */
using System;
using UnityEngine;

public class ShopItemScript : MonoBehaviour
{
	public AudioClip buttonDownSfx;
	
	public upgradeId id;
	
	public Transform icon;
	
	public Transform description;
	
	public Transform price;
	
	public Transform screwSprite;
	
	public Transform highlight;
	
	/// <summary>
	/// Copy of the upgrade's purchased flag, set by SetItem or RefreshItem and read by
	/// RefreshColor.
	/// </summary>
	bool purchased;
	
	bool equipped;
	
	bool highlighted;
	
	/// <summary>
	/// World y of the press ray when it hit this row; a release within 2 units of it is a click, so
	/// scrolling the list by dragging over a row does not trigger it.
	/// </summary>
	float touchStartedY;
	
	// Use this for initialization
	void Start ()
	{
		highlight.gameObject.SetActive (false);
		return;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// While a dialog is open, presses, releases and hover are all ignored, and the highlight
		// keeps its last state.
		if (GameState.Instance.dialogOn) {
			return;
		}
		
		if (Input.GetMouseButtonDown (0) || (Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Began)) {
			Ray ray = new Ray (Vector3.zero, Vector3.zero);
			
			if (Input.GetMouseButtonDown (0)) {
				ray = GameScript.UICamera.camera.ScreenPointToRay (Input.mousePosition);
			}
			
			// The touch ray is computed after the mouse ray, so when both are present the first
			// finger wins.
			if (Input.touchCount > 0) {
				ray = GameScript.UICamera.camera.ScreenPointToRay (Input.touches [0].position);
			}
			
			RaycastHit[] hits;
			hits = Physics.RaycastAll (ray);
			
			//check hits on GameObjects with colliders
			
			highlighted = false;
			foreach (RaycastHit hit in hits) {
				if (hit.collider.transform == transform) {
					highlighted = true;
					touchStartedY = ray.origin.y;
				}
			}
			
			highlight.gameObject.SetActive (highlighted);
		}
		
		// On release the highlight is always cleared, whether or not the release landed on this
		// row.
		if (Input.GetMouseButtonUp (0) || (Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Ended)) {
			Ray ray = new Ray (Vector3.zero, Vector3.zero);
			
			if (Input.GetMouseButtonUp (0)) {
				ray = GameScript.UICamera.camera.ScreenPointToRay (Input.mousePosition);
			}
			
			if (Input.touchCount > 0) {
				ray = GameScript.UICamera.camera.ScreenPointToRay (Input.touches [0].position);
			}
			
			RaycastHit[] hits;
			hits = Physics.RaycastAll (ray);
			
			//check hits on GameObjects with colliders
			foreach (RaycastHit hit in hits) {
				if (hit.collider.transform == transform) {
					// Example: pressed at y 10 and released at 11.5 is a click; released at 12.5
					// is treated as a drag.
					if (Mathf.Abs(touchStartedY - ray.origin.y) < 2f) {
						GameState.PlayClipAtPoint(buttonDownSfx, Vector3.zero);
						GameState.Instance.UpgradeClicked (id);
					}
				}
			}
			
			highlighted = false;
			highlight.gameObject.SetActive (highlighted);
		}
		
		// Pointer motion only updates the highlight; it leaves touchStartedY unchanged.
		if (Input.GetAxis ("Mouse X") != 0 || Input.GetAxis ("Mouse Y") != 0 || (Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Moved)) {
			Ray ray = new Ray (Vector3.zero, Vector3.zero);
			
			if (Input.GetAxis ("Mouse X") != 0 || Input.GetAxis ("Mouse Y") != 0) {
				ray = GameScript.UICamera.camera.ScreenPointToRay (Input.mousePosition);
			} 
			
			if (Input.touchCount > 0) {
				ray = GameScript.UICamera.camera.ScreenPointToRay (Input.touches [0].position);
			} 
			
			RaycastHit[] hits;
			hits = Physics.RaycastAll (ray);
			
			//check hits on GameObjects with colliders
			
			highlighted = false;
			foreach (RaycastHit hit in hits) {
				if (hit.collider.transform == transform) {
					highlighted = true;
				}
			}
			
			highlight.gameObject.SetActive (highlighted);
		}
	}
	
	public void SetItem(GameState.Upgrade _upgrade) {
		id = _upgrade.id;
		
		icon.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> (GameState.Instance.pickupAtlasPath + _upgrade.icon);
		description.GetComponent<tk2dTextMesh> ().text = _upgrade.description;
		
		// n0 gives thousands separators and no decimals, e.g. 12500 becomes "12,500" in an English
		// culture.
		string priceText = String.Format("{0:n0}", _upgrade.price);
		
		price.GetComponent<tk2dTextMesh> ().text = priceText;
		
		
		
		// Estimated text width in local mesh units, multiplied by the price's x scale to get
		// parent-space width.
		float priceWidth = price.GetComponent<tk2dTextMesh>().GetEstimatedMeshBoundsForString( priceText ).size.x * price.transform.localScale.x;
		
		float screwWidth = screwSprite.GetComponent<SpriteRenderer>().bounds.size.x;
		
		// Places the screw icon to the left of the price, measured back from x 59: a price 20 wide
		// and a screw 10 wide give x = 59 - 20 - 7 = 32.
		screwSprite.transform.localPosition = new Vector3 (59 - priceWidth - screwWidth * 0.7f, screwSprite.transform.localPosition.y, screwSprite.transform.localPosition.z);
		
		purchased = _upgrade.purchased;
		equipped = _upgrade.equipped;
		
		RefreshColor ();
	}
	
	/// <summary>
	/// Purchased rows are white with no screw and a status label; unpurchased rows are grey with
	/// the screw and the price.
	/// </summary>
	public void RefreshColor() {
		if (purchased) {
			
			icon.GetComponent<SpriteRenderer> ().color = Color.white;
			description.GetComponent<tk2dTextMesh> ().color = Color.white;
			screwSprite.GetComponent<SpriteRenderer> ().enabled = false;
			
			if (equipped) {
				price.GetComponent<tk2dTextMesh> ().text = "Equipped";
				
				price.GetComponent<tk2dTextMesh> ().color = Color.yellow;
			} else {
				price.GetComponent<tk2dTextMesh> ().text = "Purchased";
				
				price.GetComponent<tk2dTextMesh> ().color = GameState.Instance.pickupsColorBlue;
			}
			
		} else {
			icon.GetComponent<SpriteRenderer> ().color = Color.gray;
			description.GetComponent<tk2dTextMesh> ().color = Color.gray;
			screwSprite.GetComponent<SpriteRenderer> ().enabled = true;
			screwSprite.GetComponent<SpriteRenderer> ().color = Color.gray;
			
			// The price text is rebuilt here because a purchased state may have replaced it with
			// "Equipped" or "Purchased".
			price.GetComponent<tk2dTextMesh> ().text = String.Format("{0:n0}", GameState.upgrades [id].price);
			
			price.GetComponent<tk2dTextMesh> ().color = GameState.Instance.pickupsColorBlueDark;
		}
	}
	
	/// <summary>
	/// Looks up the current id in GameState.upgrades, so id must already be set by SetItem or the
	/// inspector.
	/// </summary>
	public void RefreshItem() {
		
		purchased = GameState.upgrades [id].purchased;
		equipped = GameState.upgrades [id].equipped;
		
		RefreshColor ();
	}
}
