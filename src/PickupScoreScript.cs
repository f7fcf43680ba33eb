using UnityEngine;

/// <summary>
/// A floating score label. It grows from baseScale and fades out over life seconds (simple labels
/// do neither), then destroys itself, or only deactivates when it is pooled (destroy false).
/// </summary>
public class PickupScoreScript : MonoBehaviour {
	public bool destroy = true;
	public Transform _trans;
	public tk2dTextMesh _mesh;
	public float baseScale = 0.2f;
	public float life = 1.0f;
	public float creationTime;
	public bool simple;

	void Awake() {
		_trans = transform;
		_mesh = GetComponent<tk2dTextMesh>();
		creationTime = Time.time;
	}

	void Update() {
		float t = (Time.time - creationTime) / life;

		if (t >= 1.0f) {
			if (destroy) {
				Destroy(gameObject);
			} else {
				gameObject.SetActive(false);
			}
			return;
		}

		float scale = simple ? baseScale : baseScale * (1.0f + 0.5f * t);
		_trans.localScale = new Vector3(scale, scale, 1.0f);
		Color c = _mesh.color;
		_mesh.color = new Color(c.r, c.g, c.b, simple ? 1.0f : 1.0f - t);
	}
}
