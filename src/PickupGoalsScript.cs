/*
 * Spawns a short-lived pickup sprite that pops out, falls and fades. Start picks a random
 * velocity, sprite, tilt and target scale, and records the start time. Update then applies
 * gravity, spin, a grow-in and a fade, measured from that start time, until the object destroys
 * itself.
 */
using UnityEngine;

public class PickupGoalsScript : MonoBehaviour 
{

	public Vector3 velocity;
	public float startTime;
	private Vector3 originalScale;
	
	// Use this for initialization
	void Start () 
	{
		velocity = new Vector3(Random.Range(-1f, 1f) * 1f, Random.Range(1f, 3f), 0f);
		
		float number = Random.Range(0f, 1f);
		
		// A single uniform draw splits into about 10% gold screw, 20% cog and 70% blue screw.
		if(number > 0.9f)
		{
			gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(GameState.Instance.pickupAtlasPath + "pickup_screw_gold4");
		}
		else if(number > 0.7f)
		{
			gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(GameState.Instance.pickupAtlasPath + "pickup_cog_01");
		}
		else
		{
			gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(GameState.Instance.pickupAtlasPath + "pickup_screw_blue4");
		}
		
		transform.localRotation = Quaternion.Euler(0, 0, (Random.value * 180f) );
		startTime = Time.time;
		
		originalScale = transform.localScale * Random.Range(0.5f, 1f);
		transform.localScale = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// apply gravity
		velocity = new Vector3(velocity.x, velocity.y - 9.81f * Time.deltaTime, 0.0f);
		
		transform.localPosition += velocity;
		transform.localRotation *= Quaternion.Euler(new Vector3(0f, 0f, velocity.x * 10f));
		
		// initial entrance
		float scale = Mathf.Clamp((Time.time - startTime) * 5f, 0f,1f);
		// Grows from zero to full size over the first 0.2 seconds, since elapsed time times 5
		// reaches 1 there.
		transform.localScale = originalScale * scale;
		
		// expiring
		float alphaFade = 0.5f;
		
		if ((Time.time - startTime) > alphaFade )
		{
			// The fade starts at 0.5 s and lasts 1/3 s. At 0.75 s alpha is 1 - 0.25 * 3 = 0.25,
			// and it hits zero near 0.83 s, when the object is destroyed.
			float alpha = 1f - Mathf.Clamp((Time.time - startTime - alphaFade)* 3f, 0f, 1f);
			gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, alpha);
			if(alpha <= 0f)
			{
				Destroy(gameObject);
				return;
			}
		}
		
		if ((Time.time - startTime) > 2) 
		{
			Destroy(gameObject);
		}
	}
}
