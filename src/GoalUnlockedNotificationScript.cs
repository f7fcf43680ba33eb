/*
 * Shows an unlocked-goal notification: SetGoal loads the goal's icon sprite and copies its
 * description from GameState.goals.
 */
using UnityEngine;

public class GoalUnlockedNotificationScript : MonoBehaviour {

	public Transform GoalIcon;
	public Transform GoalDescription;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void SetGoal(int _goal){
		string leadingZero;
		// Pads single digits, so goal 7 loads sprite "goal07".
		leadingZero = _goal>9 ? string.Empty : "0";
		GoalIcon.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(GameState.Instance.goalIconsAtlasPath+"goal"+leadingZero+_goal.ToString());
		GoalDescription.GetComponent<tk2dTextMesh>().text = GameState.goals[_goal].description;
	}

}
