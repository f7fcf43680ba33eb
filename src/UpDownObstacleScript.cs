/*
 * Moves an obstacle up and down between min_y and max_y while spinning it, with its tail kept
 * counter-rotated. Each frame it eases toward the current end and reverses once within
 * bouncebackRange of it. It plays its sound at most once per sweep. setVisible does nothing until
 * Start has cached the components, and Start then forces it visible. Update halts while hidden or
 * while any GameState pause, settings, game-over or dialog flag is set.
 */
using UnityEngine;

public class UpDownObstacleScript : MonoBehaviour
{
	public Transform _trans;
	public float speed = 1.5f;
    public Transform tail;
    public bool visible = true;

    public int obstacleId;

    public float min_y;
    public float max_y;

    private float movement_range;
    public bool goingUp = false;
    private float bouncebackRange;
    
    public SphereCollider sphereCollider;
    public float rotationSpeed;

    private SpriteRenderer sr;
    private TrailRenderer tr;
    private ParticleSystem ps;

    private bool initialised = false;
    private bool sfxPlayed = false;

    private PlayerScript player;

	void Awake ()
	{
		_trans = transform;
	}

    void Start()
    {
        player = GameObject.FindWithTag("Player").GetComponent<PlayerScript>();
        goingUp = false;
        bouncebackRange = 60.0f;
        rotationSpeed = 1500.0f;
        movement_range = max_y - min_y;

        // Sin stays within ±1, so pitch falls between 0.9 and 1.1, varying with the travel range;
        // a range of 0 gives 1.0.
        audio.pitch = 1.0f + (0.1f * Mathf.Sin(movement_range));

        sr = GetComponent<SpriteRenderer>();
        ps = GetComponentInChildren<ParticleSystem>();
        ps.renderer.sortingLayerName = "Default";
        ps.renderer.sortingOrder = -11;

        initialised = true;

        setVisible(true, true);
    }
	
	void Update ()
	{
        if (!visible)
        {
            return;
        }


        if (GameState.Instance.gameOverOn || GameState.Instance.pauseOn || GameState.Instance.deadPauseOn || GameState.Instance.settingsOn || GameState.waitTillNextDialogUp)
        {
            return;
        }

        // Fraction of the travel range, 0 at min_y and 1 at max_y; this assumes max_y differs from
        // min_y.
        float position_norm = (_trans.position.y - min_y) / (movement_range);
        // The sound fires going up once past 20% (min 0, max 500, y 150 gives 0.3), or going down
        // while still in the top 20%.
        if ((goingUp && position_norm > 0.2f) || (!goingUp && position_norm > 0.8f))
        {
            if (!sfxPlayed)
            {
                // Plays only if the obstacle is less than 100 units behind the player in x.
                if (_trans.position.x > player._trans.position.x - 100.0f)
                {
                    if (GameState.soundOn) audio.Play();
                    sfxPlayed = true;
                }
            }
        }

        if (goingUp)
        {
            // Lerp covers only a fraction of the remaining distance each frame, so the obstacle
            // slows toward max_y; reversing 60 units early lets it turn (max 500, y 450 gives 510
            // > 500).
            if ((_trans.position.y + bouncebackRange) > max_y)
            {
                goingUp = false;
                sfxPlayed = false;
                tail.transform.localRotation = Quaternion.Euler(tail.transform.localRotation.x, tail.transform.localRotation.y, tail.transform.localRotation.z + Mathf.PI);
            }
            else
            {
                _trans.position = Vector3.Lerp(_trans.position, new Vector3(_trans.position.x, max_y, _trans.position.z), speed * Time.deltaTime);
                // Flipped so the spin factor is largest just after leaving the bottom, matching
                // the downward case near the top.
                position_norm = 1.0f - position_norm;
            }
        }
        else
        {
            if ((_trans.position.y - bouncebackRange) < min_y)
            {
                goingUp = true;
                sfxPlayed = false;
                tail.transform.localRotation = Quaternion.Euler(tail.transform.localRotation.x, tail.transform.localRotation.y, tail.transform.localRotation.z + Mathf.PI);
            }
            else
            {
                _trans.position = Vector3.Lerp(_trans.position, new Vector3(_trans.position.x, min_y, _trans.position.z), speed * Time.deltaTime);
            }
        }

        // Spin rate is 1500 × (0.1 + position_norm) degrees per second clockwise, so 150 to 1650
        // within the range.
        _trans.Rotate((new Vector3(0.0f, 0.0f, -rotationSpeed)) * Time.deltaTime * (0.1f + position_norm), Space.World);

        // Cancels the body's z rotation and adds 180 degrees while going up.
        tail.localRotation = Quaternion.Euler(0.0f, 0.0f, -(_trans.rotation.eulerAngles.z) + (goingUp ? 180.0f : 0.0f));
	}

    public void setVisible(bool _visible, bool force)
    {
        if (!initialised)
        {
            return;
        }

        // Renderers change only on a real change of state, unless force is set.
        if (visible != _visible || force)
        {
            visible = _visible;
            sr.enabled = visible;
            tail.renderer.enabled = visible;
            ps.renderer.enabled = visible;
        }

    }
}
