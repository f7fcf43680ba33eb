using UnityEngine;

public class DustParticleSystemScript : MonoBehaviour
{
	// Use this for initialization
	void Start () {
        ParticleSystem ps = GetComponent<ParticleSystem>();
        // Removes the effect once one cycle of the system's duration has elapsed.
        Destroy(this.gameObject, ps.duration);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
