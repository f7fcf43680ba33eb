/*
 * Draws a shadow for an object that has fallen below y = 0. The shadow sits at y = -41 under the
 * object, grows as the object nears that height, and turns opposite to the object's z tilt.
 * Impacts faster than 40 play the attached clip at the world origin.
 */
using UnityEngine;

public class PickupColliderScript : MonoBehaviour
{
	
	public Transform _trans;

	public GameObject shadow;
	public Transform _shadowTrans;
	private Vector3 originalShadowScale;
	
	void Awake()
	{
		_trans = transform;
		_shadowTrans = shadow.transform;
	}
	
	void Start()
	{
		originalShadowScale = _shadowTrans.localScale;
		// Starts invisible; Awake has already cached _shadowTrans, so this is safe here.
		_shadowTrans.localScale = new Vector3(0f, 0f, 0f);
	}
	
	void Update() 
	{
		if (_trans.position.y < 0) 
		{
			// shadow effect
			float shadowFade = 1f - Mathf.Clamp(Mathf.Abs(-41 - _trans.position.y)/41f, 0f, 1f);
		
			_shadowTrans.position = new Vector3(_trans.position.x, -41f, _trans.position.z);
			// Example: at y = -20.5 the fade is 1 - 20.5/41 = 0.5, giving half size; at y = 0 it
			// is zero.
			_shadowTrans.localScale = originalShadowScale * shadowFade;
			_shadowTrans.localRotation = Quaternion.Euler(0f, 0f, -_trans.rotation.eulerAngles.z);
		}
	}

	void FixedUpdate()
	{
	}
	
	void OnCollisionEnter(Collision collision) 
	{
		if (collision.relativeVelocity.magnitude > 40f) 
		{
			GameState.PlayClipAtPoint(audio.clip, Vector3.zero, 1.0f, 0.3f);
		}
	}
}
