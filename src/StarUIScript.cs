/*
 * Makes a UI star fall and spin with a random speed, size and angle. It starts transparent, fades
 * in and out with its distance from y 0, and is destroyed below y -60.
 */
using System;
using UnityEngine;

public class StarUIScript : MonoBehaviour
{
	
	SpriteRenderer sr;
	float speed;
	float rotationSpeed;
	
	// Use this for initialization
	void Start ()
	{
		sr = gameObject.GetComponent<SpriteRenderer>();
		sr.color = new Color(sr.color.r,sr.color.g,sr.color.b,0);
		
		transform.rotation = Quaternion.Euler(0,0,UnityEngine.Random.value*180);
		transform.localScale = transform.localScale * (0.8f + UnityEngine.Random.value*0.4f);
		
		speed = 30 + UnityEngine.Random.value * 20;
		rotationSpeed = 90 + UnityEngine.Random.value*90; 
	}
	
	// Update is called once per frame
	void Update ()
	{
		transform.position = new Vector3(transform.position.x,transform.position.y - speed * Time.deltaTime,transform.position.z);
		// Spin is 270–540 degrees per second, since rotationSpeed of 90–180 is tripled.
		transform.Rotate(new Vector3(0,0,rotationSpeed * 3 * Time.deltaTime));
		
		// Alpha is 1 at y 0 and 0 beyond 55 either way; y -27.5 gives 0.5.
		float alpha = 1 - Mathf.Clamp(Mathf.Abs(transform.position.y) / 55,0,1);
		sr.color = new Color(sr.color.r,sr.color.g,sr.color.b,alpha);
		
		if(transform.position.y < -60) {
			Destroy(gameObject);
		}
	}
}
