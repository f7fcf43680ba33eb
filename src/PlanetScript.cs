using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A planet of the level. It spins clockwise by rotationSpeed degrees a second, like the player's
/// orbit, and keeps the ids of the pickups, creatures and fire hazard that were generated for it.
/// </summary>
public class PlanetScript : MonoBehaviour {
	public Transform _trans;
	public SphereCollider sphereCollider;
	public SpriteRenderer planetSprite;

	// Scale factor: the world radius is size times the collider radius.
	public float size;
	public int planetId;
	public PlanetType planetType;
	public float rotationSpeed;
	public float variation;

	// Launch angle, in radians, of the arc of pickups that leads to the next planet.
	public float optimalJumpAngle;
	public float maxPickupY;
	public float minPickupY;
	public int pickupCount;
	public int obstacleId = -1;

	public List<int> pickups = new List<int>();
	public List<int> monsters = new List<int>();

	private bool paused;

	void Awake() {
		_trans = transform;
		sphereCollider = GetComponent<SphereCollider>();
		planetSprite = GetComponent<SpriteRenderer>();
	}

	void Update() {
		if (paused) return;
		if (GameState.Instance.gameOverOn || GameState.Instance.pauseOn || GameState.Instance.deadPauseOn || GameState.Instance.settingsOn || GameState.waitTillNextDialogUp) return;

		_trans.Rotate(new Vector3(0.0f, 0.0f, -rotationSpeed * Time.deltaTime));
	}

	public void setPaused(bool _paused) {
		paused = _paused;
	}

	/// <summary>
	/// Removes this planet's pickups, creatures and fire hazard from the level. The planet itself is
	/// destroyed by the caller.
	/// </summary>
	public void Delete() {
		foreach (int id in pickups) {
			if (GameScript.pickups.ContainsKey(id)) {
				Destroy(GameScript.pickups[id].gameObject);
				GameScript.pickups.Remove(id);
			}
		}
		pickups.Clear();

		foreach (int id in monsters) {
			if (GameScript.bunnies.ContainsKey(id)) {
				Destroy(GameScript.bunnies[id]);
				GameScript.bunnies.Remove(id);
			}
		}
		monsters.Clear();

		if (obstacleId >= 0 && GameScript.obstacles.ContainsKey(obstacleId)) {
			Destroy(GameScript.obstacles[obstacleId]);
			GameScript.obstacles.Remove(obstacleId);
		}
		obstacleId = -1;
	}
}
