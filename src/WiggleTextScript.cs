/*
 * Jitters a mesh's vertices to make text wobble. Every speed seconds, each vertex moves to its
 * original position plus a random x and y offset of up to ±strength. Offsets start from the stored
 * originals, so they never accumulate.
 */
using UnityEngine;

public class WiggleTextScript : MonoBehaviour {
    private Mesh _mesh;
    private Vector3[] originalVertices;
    private Vector3[] vertices;
    private float lastChange;

    private float strength = 1.5f;
    private float speed = 0.1f;

	void Start () {
        _mesh = GetComponent<MeshFilter>().mesh;
        originalVertices = _mesh.vertices;
        vertices = _mesh.vertices;
        lastChange = Time.time;
	}
	
	void Update () {
        // Throttles the jitter to about ten updates per second.
        if (Time.time - lastChange > speed)
        {
            for (int i = 0; i < originalVertices.Length; i++)
            {
                vertices[i] = new Vector3(originalVertices[i].x + (Random.Range(-1.0f, 1.0f) * strength), originalVertices[i].y + (Random.Range(-1.0f, 1.0f) * strength), originalVertices[i].z);
            }

            _mesh.vertices = vertices;
            lastChange = Time.time;
        }
	}
}
