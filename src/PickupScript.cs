using UnityEngine;

/// <summary>
/// A screw of an arc. Once collected it moves onto the UI layer, flies to the HUD screw counter and
/// adds its value to the player's loot on arrival.
/// </summary>
public class PickupScript : MonoBehaviour {
	public int pickupId;
	public int score = 1;
	public Transform _trans;
	public SphereCollider sphereCollider;

	// Only visible pickups can be collected.
	public bool visible = true;
	// Set on arrival at the counter; the player then removes the pickup.
	public bool pickedUp;

	public float flightDuration = 0.5f;

	private bool flying;
	private float flightTimer;
	private Vector3 flightStart;
	private Transform counter;
	private int value;

	void Awake() {
		_trans = transform;
		sphereCollider = GetComponent<SphereCollider>();
	}

	void Update() {
		if (!flying || GameState.Instance.pauseOn) return;

		flightTimer += Time.deltaTime;
		_trans.position = Vector3.Lerp(flightStart, new Vector3(counter.position.x, counter.position.y, flightStart.z), flightTimer / flightDuration);

		if (flightTimer >= flightDuration) {
			Arrive();
		}
	}

	/// <summary>
	/// Collects the pickup: it is drawn on the given layer and sorting order from the UI point _uiPos
	/// and flies to the counter, where it adds _value to the loot.
	/// </summary>
	public void setSortingLayer(string _sortingLayerName, int _layer, int _sortingOrder, Vector3 _uiPos, int _value, int _score) {
		GameState.SetLayerRecursively(gameObject, _layer, _sortingLayerName, _sortingOrder);
		visible = false;
		value = _value;
		_trans.position = _uiPos;
		flightStart = _uiPos;
		counter = GameScript.UICamera.GetComponent<UIScript>().pickupsLabel.transform;
		flightTimer = 0.0f;
		flying = true;
	}

	/// <summary>
	/// Ends a flight at once. A pickup that was not collected stays as it is.
	/// </summary>
	public void pickUpNow() {
		if (flying) {
			Arrive();
		}
	}

	void Arrive() {
		flying = false;
		GameScript.player.currentPickupsToBe += value;
		gameObject.SetActive(false);
		pickedUp = true;
	}
}
