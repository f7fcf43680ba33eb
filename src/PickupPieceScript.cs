/*
 * Animates a debris sprite that spins at rotationSpeed and moves in world space by velocity. Each
 * frame, GameScript.gravity times 100 is added to velocity.y. The sprite fades over the second
 * half of life and is destroyed once life has passed. SetTexture chooses its sprite by index.
 */
using UnityEngine;

public class PickupPieceScript : MonoBehaviour
{
	public Vector3 velocity = Vector3.zero;
	private float startTime;
	public float life;
	public float rotationSpeed;
	private float gravityMultiplier = 100f;
	
	private SpriteRenderer sprite;
	
	void Awake ()
	{
		sprite = GetComponent<SpriteRenderer>();
	}
	
	void Start () {
		startTime = Time.time;
	}
	
	void Update () {
		float currentTime = Time.time - startTime;
		
		// roll the piece
		transform.Rotate( 
		new Vector3(0f, 0f, 		
		-rotationSpeed) * Time.deltaTime, Space.Self);
		
		// move the piece
		transform.Translate(Time.deltaTime * velocity, Space.World);
		velocity.y += Time.deltaTime * GameScript.gravity * gravityMultiplier;
		
		// animate for the last half of life
		if (currentTime > life * 0.5f) 
		{
			// Alpha runs from 1 at half life to 0 at life; for example, life 2 and elapsed 1.5
			// give 0.5 / 1 = 0.5.
			sprite.color = new Color(1f, 1f, 1f, (life - currentTime) / (life * 0.5f));
		}
		
		// destroy
		if (currentTime > life) 
		{
			Destroy(gameObject);
		}
	}
	
	public void SetTexture(string _name, int _texture)
	{
		
		// Every sprite under the path is loaded and then indexed, so _texture must be below the
		// loaded count.
		sprite.sprite = Resources.LoadAll<Sprite> (GameState.Instance.pickupAtlasPath + _name) [_texture];
	}
}
