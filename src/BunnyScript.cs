/*
 * Keeps each creature on a circle around rotationCentre. Start scales the sprite by a random size
 * for its type and moves it to rotationRadius + bunnySize*bunnyRadius straight above the centre.
 * It then turns the creature to a random angle on that circle. Each frame, Update rotates the
 * offset from the centre by rotationSpeed degrees per second, faces the sprite's up axis outward,
 * and adds motion for the creature's type. Update does nothing while the creature is hidden or
 * while any pause, game-over, settings or dialog flag in GameState is set.
 */
using UnityEngine;

/// <summary>
/// A creature that circles a planet's centre. Normal and Green ones hop and squash, Metal and Lava ones bob
/// along the surface normal, and Ice ones wobble their rotation.
/// </summary>
public class BunnyScript : MonoBehaviour {
	
	public CreatureType type;
	public Transform _trans;
	
	public float rotationSpeed;
	public float rotationRadius;
	public Vector2 rotationCentre;
	
	Vector3 velocity;
	Vector3 jumpVector;
	
	bool jumping;
	
	Vector3 baseScale;
	float bunnySize = 1f;
	/// <summary>
	/// Distance from the planet surface to the creature's pivot before scaling by bunnySize; Start
	/// sets it per type.
	/// </summary>
	float bunnyRadius = 10f;
	
	float animationOffset;
	
	float amplitude;
	float speed;
	
	public SpriteRenderer sr;
	
	bool initialised;
	
	bool visible = true;
	public bool canRotate = true;
	
	void Awake () {
		sr = GetComponent<SpriteRenderer>();
		_trans = transform;
	}
	
	void Start() {
		// A random phase, so creatures of the same type do not squash or bob in step.
		animationOffset = Random.Range(0f, Mathf.PI);
		
		amplitude = 5;
		speed = 3;
		
		if (type == CreatureType.Normal || type == CreatureType.Green) {
			bunnyRadius = 10;
			bunnySize = Random.Range(0.5f, 1f);
		} else if (type == CreatureType.Metal) {
			bunnyRadius = 40;
			bunnySize = Random.Range(0.8f, 1.5f);
			speed = Random.Range(3f,6);
		} else if (type == CreatureType.Lava) {
			bunnyRadius = 40;
			bunnySize = Random.Range(0.8f, 1.2f);
			speed = Random.Range(3f,6);
		} else if (type == CreatureType.Ice) {
			bunnyRadius = 15;
			bunnySize = Random.Range(0.75f, 1f);
		}
		
		_trans.localScale *= bunnySize;
		
		// The object's position when Start runs becomes the orbit centre; the creature is then
		// moved out to the surface.
		rotationCentre = _trans.position;
		
		baseScale = _trans.localScale;
		
		// For rotationRadius 50, bunnySize 0.8 and bunnyRadius 10, the creature starts 58 units
		// above the centre, with z fixed at 0.5.
		_trans.position = new Vector3(rotationCentre.x, rotationCentre.y + rotationRadius + bunnySize * bunnyRadius, 0.5f);
		
		//set up random rotation
		
		float randomRot = Random.Range(0f, 2 * Mathf.PI);
		
		float sine = Mathf.Sin(randomRot);
		float cosine = Mathf.Cos(randomRot);
		
		float tx = _trans.position.x - rotationCentre.x;
		float ty = _trans.position.y - rotationCentre.y;

		// A standard 2D rotation of the offset from the centre by randomRot radians.
		float toX = (tx * cosine) - (ty * sine);
		float toY = (tx * sine) + (ty * cosine);
		
		// Turns the sprite's up axis along the offset. For an offset pointing right, Atan2(x, y)
		// is 90 degrees, so theta is -90.
		float theta = -Mathf.Rad2Deg * Mathf.Atan2(toX , toY);
		
		_trans.position = new Vector3(toX + rotationCentre.x, toY+rotationCentre.y, _trans.position.z);
		
		_trans.localRotation = Quaternion.Euler(new Vector3(0,0,theta));
		
		initialised = true;
		
		// Applies any visibility set before Start. Force is passed because the stored flag may
		// already match.
		setVisible(visible, true);
	}
	
	void Update () {
		if (!visible) return;
		
		if (GameState.Instance.gameOverOn || GameState.Instance.pauseOn || GameState.Instance.deadPauseOn || GameState.Instance.settingsOn || GameState.waitTillNextDialogUp) return;
		
		if (type == CreatureType.Normal || type == CreatureType.Green) {
			if (!jumping) {
				
				if (canRotate) {
					// The negative angle rotates clockwise by rotationSpeed degrees per second of
					// frame time.
					float sine = Mathf.Sin(-Time.deltaTime*Mathf.Deg2Rad * rotationSpeed);
					float cosine = Mathf.Cos(-Time.deltaTime*Mathf.Deg2Rad * rotationSpeed);

					float tx = _trans.position.x - rotationCentre.x;
					float ty = _trans.position.y - rotationCentre.y;

					float toX = (tx * cosine) - (ty * sine);
					float toY = (tx * sine) + (ty * cosine);
					
					float theta = -Mathf.Rad2Deg * Mathf.Atan2(toX , toY);
					
					_trans.position = new Vector3(toX + rotationCentre.x, toY+rotationCentre.y, _trans.position.z);
					
					_trans.localRotation = Quaternion.Euler(new Vector3(0,0,theta));
				}
				
				// On the ground the squash is slow and small; in the air it becomes faster and
				// five times larger.
				speed = 3;
				amplitude = 1;
				
			} else {
				// Velocity is added once per frame, while gravity of 9.81 per second pulls it back
				// along the launch direction.
				_trans.position = _trans.position + velocity;
				velocity -= jumpVector*9.81f*Time.deltaTime;
				
				Vector2 direction = new Vector2(_trans.position.x - rotationCentre.x, _trans.position.y - rotationCentre.y);
				// Landing happens when the creature falls back inside the surface radius. It is
				// snapped onto the surface along the launch direction, so a jump ends where it
				// began.
				if (direction.magnitude < rotationRadius + bunnySize*bunnyRadius) {
					jumping = false;
					_trans.position = new Vector3(rotationCentre.x + jumpVector.x*(rotationRadius+bunnySize*bunnyRadius), rotationCentre.y + jumpVector.y*(rotationRadius+bunnySize*bunnyRadius), _trans.position.z);
				}
				
				speed = 20;
				amplitude = 5;
			}
			
			// The x and y scales swing half a cycle apart (PI), so the sprite widens as it
			// flattens.
			_trans.localScale = new Vector3(baseScale.x + amplitude*Mathf.Sin(Time.time*speed+animationOffset), baseScale.y + amplitude*Mathf.Sin(Time.time*speed + animationOffset + Mathf.PI), transform.localScale.z);
			
			// About a 1% chance per grounded frame to start a jump straight outward from the
			// centre, at a random 1 to 5 units per frame.
			if (!jumping && Random.Range(0f,1f) > 0.99f) {
				jumping = true;
				velocity = new Vector3(_trans.position.x - rotationCentre.x, _trans.position.y - rotationCentre.y, 0);
				velocity.Normalize();
				jumpVector = velocity;
				velocity *= Random.Range(1f, 5f);
			}
		} else if (type == CreatureType.Metal) {
			// Same orbit step as the grounded hop, but it runs regardless of canRotate.
			float sine = Mathf.Sin(-Time.deltaTime*Mathf.Deg2Rad * rotationSpeed);
			float cosine = Mathf.Cos(-Time.deltaTime*Mathf.Deg2Rad * rotationSpeed);

			float tx = _trans.position.x - rotationCentre.x;
			float ty = _trans.position.y - rotationCentre.y;

			float toX = (tx * cosine) - (ty * sine);
			float toY = (tx * sine) + (ty * cosine);
			
			Vector2 normalVector = new Vector2(toX, toY);

			normalVector = normalVector.normalized;
			// Moves the creature along the outward normal to within ±1 unit of its surface radius,
			// giving a bob on top of the orbit.
			normalVector *= rotationRadius + bunnySize*bunnyRadius + Mathf.Sin(Time.time*speed + animationOffset) - new Vector2(toX, toY).magnitude;

			float theta = -Mathf.Rad2Deg * Mathf.Atan2( toX , toY);
			
			_trans.position = new Vector3(rotationCentre.x + toX + normalVector.x, rotationCentre.y+toY+normalVector.y, _trans.position.z);
			
			_trans.localRotation = Quaternion.Euler(new Vector3(0,0,theta));
		} else if (type == CreatureType.Lava) {
			// Identical to Metal; the two differ only in the size range Start picks.
			float sine = Mathf.Sin(-Time.deltaTime*Mathf.Deg2Rad * rotationSpeed);
			float cosine = Mathf.Cos(-Time.deltaTime*Mathf.Deg2Rad * rotationSpeed);

			float tx = _trans.position.x - rotationCentre.x;
			float ty = _trans.position.y - rotationCentre.y;

			float toX = (tx * cosine) - (ty * sine);
			float toY = (tx * sine) + (ty * cosine);
			
			Vector2 normalVector = new Vector2(toX, toY);
			
			normalVector = normalVector.normalized;
			normalVector *= rotationRadius + bunnySize*bunnyRadius + Mathf.Sin(Time.time*speed + animationOffset) - new Vector2(toX, toY).magnitude;

			float theta = -Mathf.Rad2Deg * Mathf.Atan2( toX , toY);
			
			_trans.position = new Vector3(rotationCentre.x + toX + normalVector.x, rotationCentre.y+toY+normalVector.y, _trans.position.z);
			
			_trans.localRotation = Quaternion.Euler(new Vector3(0,0,theta));
		} else if (type == CreatureType.Ice) {
			float sine = Mathf.Sin(-Time.deltaTime*Mathf.Deg2Rad * rotationSpeed);
			float cosine = Mathf.Cos(-Time.deltaTime*Mathf.Deg2Rad * rotationSpeed);

			float tx = _trans.position.x - rotationCentre.x;
			float ty = _trans.position.y - rotationCentre.y;

			float toX = (tx * cosine) - (ty * sine);
			float toY = (tx * sine) + (ty * cosine);
			
			Vector2 normalVector = new Vector2(toX, toY);

			normalVector = normalVector.normalized;
			// The radial correction is zeroed, so Ice creatures follow the plain orbit.
			normalVector *= 0f;

			float theta = -Mathf.Rad2Deg * Mathf.Atan2( toX , toY);
			
			_trans.position = new Vector3(rotationCentre.x + toX + normalVector.x, rotationCentre.y+toY+normalVector.y, _trans.position.z);
			
			// Adds a ±10 degree wobble at 10 radians per second to the facing angle.
			_trans.localRotation = Quaternion.Euler(new Vector3(0,0,theta + Mathf.Sin(Time.time*10)*10));
		}
	}
	
	public void setVisible(bool _visible, bool force) {
		// Calls made before Start only store the flag, so the force call at the end of Start
		// applies it.
		if (!initialised) {
			visible = _visible;
			return;
		}
		
		// After Start, the renderer changes only when the flag changes or force is set.
		if (visible != _visible || force) {
			visible = _visible;
			sr.enabled = visible;
		}
	}
}
