using UnityEngine;

public class SettingsScreenScript : MonoBehaviour
{

	public Transform versionLabel;
	
	// Use this for initialization
	void Start () {
		// Filled once at start. The label does not change afterwards.
		versionLabel.GetComponent<tk2dTextMesh> ().text = "Game version: " + GameState.gameVersion;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
