using UnityEngine;

public class IntroPanel07Script : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {		
	}
	
	/// <summary>
	/// Shakes the camera.
	/// </summary>
	public void ShakeCamera(){
		// Requires a camera tagged MainCamera carrying CameraScript; the shake is delegated to it.
		GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraScript>().Shake(15, 5.5f, 1);
	}
	
	/// <summary>
	/// Swaps the planets in the background (earth for mars).
	/// </summary>
	public void SwapPlanets(){
		// Requires an object tagged GameScript carrying GameScript.
		GameObject.FindWithTag("GameScript").GetComponent<GameScript>().SwapPlanets();
	}
}
