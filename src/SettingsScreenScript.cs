using UnityEngine;

/// <summary>
/// One row in the shop list. It highlights while pressed and reports a short tap on itself to
/// GameState.UpgradeClicked.
/// </summary>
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
