/*
 * Moves one background star diagonally up and to the left across the background camera's view,
 * with a twinkling alpha. Start picks a random size that sets both scale and speed, and a random
 * start position. Update wraps the star back to the bottom edge once it passes the left or top
 * edge. SetMultiplier speeds the star up and tints and enlarges it. It needs the sprite and the
 * base scale from Start, so it must run after Start.
 */
using System;
using UnityEngine;

public class StarScript : MonoBehaviour
{
	
	
	private Transform _trans;
	private Vector2 velocity;
	private float size;
	private int multiplier;
	private BackgroundScript bg_cam;
	private SpriteRenderer sprite;
	private float rand_offset;
	private float cameraHeight;
	private float cameraWidth;
	
	private Vector3 originalScale;
	
	// Use this for initialization
	void Start ()
	{
		_trans = transform;
		multiplier = 1;
		rand_offset = UnityEngine.Random.value;
		size = UnityEngine.Random.Range(0.2f,0.5f);
		// Speed grows with size: size 0.4 gives 6 units per second on each axis before the
		// multiplier.
		velocity = new Vector2(0.5f,0.5f) * size * 30f;
		sprite = GetComponent<SpriteRenderer>();
		originalScale = _trans.localScale;
		
		_trans.localScale = new Vector3 (size * originalScale.x, size * originalScale.y, originalScale.z);
		
		bg_cam = GameScript.BackgroundCamera.GetComponent<BackgroundScript>();
		
		cameraHeight = bg_cam.camera.orthographicSize * 2;
		cameraWidth = cameraHeight * Screen.width / Screen.height;
		_trans.position = new Vector3(UnityEngine.Random.Range((-cameraWidth/3),(cameraWidth/1)),UnityEngine.Random.Range((-cameraHeight/2),(cameraHeight/2)),_trans.position.z);
	}
	
	// Update is called once per frame
	void Update ()
	{
		_trans.position = new Vector3(_trans.position.x - velocity.x * Time.deltaTime * multiplier, _trans.position.y + velocity.y * Time.deltaTime * multiplier, _trans.position.z);
		// Alpha follows a sine of amplitude 0.9; smaller stars twinkle faster because the
		// frequency uses 0.5 - size.
		sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b, Mathf.Sin(Time.time*10f*(0.5f-size) + rand_offset*Mathf.PI*2) * 0.9f);
		// The 1/1.9 limits lie just outside the half-width and half-height, so stars leave the
		// view before they wrap.
		if(_trans.position.x < -cameraWidth/1.9f || _trans.position.y > cameraHeight/1.9f) {
			_trans.position = new Vector3(UnityEngine.Random.Range((-cameraWidth/3),(cameraWidth/1)),(-cameraHeight/2),_trans.position.z);
		}
	}
	
	public void SetMultiplier(int _multiplier) {
		multiplier = _multiplier;
		float sizeMultiplier = 1f;
		switch(_multiplier) {
		case 1:
			sprite.color = new Color(1, 1, 1, sprite.color.a); //White
			break;
		case 2:
			sprite.color = new Color(250 / 255f, 205 / 255f, 200 / 255f, sprite.color.a); //Red
			sizeMultiplier = 1.2f;
			break;
		case 3:
			sprite.color = new Color(1, 250 / 255f, 190 / 255f, sprite.color.a); //Yellow
			sizeMultiplier = 1.4f;
		break;
		}
		
		// Scale is rebuilt from originalScale, so repeated calls do not compound; multipliers
		// other than 1–3 keep the current tint at size factor 1.
		_trans.localScale = new Vector3 (size * originalScale.x * sizeMultiplier, size * originalScale.y * sizeMultiplier, originalScale.z);
	}
}
