/*
 * Orbits each debris transform around the centre of this object's SphereCollider in the local XY
 * plane at a fixed 10 degrees per second. Each piece also spins about Z at its own random rate.
 */
using UnityEngine;

public class MainPlanetScript : MonoBehaviour {

	private Vector2 rotationCentre = Vector2.zero;
	
	public Transform[] debris;
	public float[] speed;
	
	private float debrisSpeed = 10.0f;

	// Use this for initialization
	void Start () {
	    rotationCentre = new Vector2(this.gameObject.GetComponent<SphereCollider>().center.x, this.gameObject.GetComponent<SphereCollider>().center.y);
		
		// This replaces any inspector values with one random rate per debris item, between 5 and
		// 20.
		speed = new float[debris.Length];
		for (int i = 0; i < speed.Length; i++) {
			speed[i] = Random.Range(5.0f, 20.0f);
		}
	}
	
	// Update is called once per frame
	void Update () {
		for (int i = 0; i < debris.Length; i++) {
			var aTrans = debris[i].transform;
			
			// A negative angle makes the orbit run clockwise.
			float beta = -Time.deltaTime * Mathf.Deg2Rad * debrisSpeed;
			
			float cosb = Mathf.Cos(beta);
			float sinb = Mathf.Sin(beta);
			float x0 = aTrans.localPosition.x - rotationCentre.x;
			float y0 = aTrans.localPosition.y - rotationCentre.y;
			// Standard 2D rotation of the offset from the centre.
			float x1 = x0 * cosb - y0 * sinb;
			float y1 = x0 * sinb + y0 * cosb;
		
			//apply rotation
			aTrans.localPosition = new Vector3(x1 + rotationCentre.x, y1 + rotationCentre.y, aTrans.localPosition.z);
			// The spin rate is speed × 5, so 25 to 100 degrees per second, always decreasing Z.
			aTrans.localRotation = Quaternion.Euler(new Vector3(0, 0, aTrans.localRotation.eulerAngles.z - (speed[i] * 5.0f * Time.deltaTime)));
		}
	}
}
