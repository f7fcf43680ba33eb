/*
 * Drives the pause screen's goals panel: three goal rows, a completed-goals counter and a progress
 * bar, all filled from shared GameState data. UpdateGoals reads GameState.Instance.active_goals,
 * where each slot holds an index into GameState.goals or a negative value for an empty row, and
 * writes icons, texts, colours and full-size scales into the matching row. Claiming a reward runs
 * in two halves. HideGoal squashes a row to zero height, plays fireworks and then calls
 * replaceCompletedGoal. ShowGoal grows a refilled row back, and on the last row it clears
 * GameState.claimingReward and calls defragmentGoals. Update pulses the claim button while the
 * goals view is on, and hides the "new" tags when it is off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;




public class PauseScreenScript : MonoBehaviour
{
	
	/// <summary>
	/// tk2dTextMesh that UpdateGoals fills with "completed/total goals completed".
	/// </summary>
	public Transform GoalsCountLabel;
	
	/// <summary>
	/// Row 1 shows active_goals[0], row 2 shows active_goals[1] and row 3 shows active_goals[2].
	/// The full-height y scales (icon 12, check 10, texts 0.07, screw 5) are hard-coded in
	/// UpdateGoals and in both row animations, so a change here must be made in all three places.
	/// </summary>
	public Transform Goal1Label;
	public Transform Goal1Reward;
	public Transform Goal1RewardLabel;
	public Transform Goal1Icon;
	public Transform Goal1CheckIcon;
	public Transform Goal1ScrewSprite;
	/// <summary>
	/// The "new" tag is turned on only at the end of animateShowGoal. Start, ClearNewTags and
	/// Update (when the goals view is off) turn it off, and shiftNewGoalsTags moves it up a row.
	/// </summary>
	public Transform Goal1NewIcon;
	
	public Transform Goal2Label;
	public Transform Goal2Reward;
	public Transform Goal2RewardLabel;
	public Transform Goal2Icon;
	public Transform Goal2CheckIcon;
	public Transform Goal2ScrewSprite;
	public Transform Goal2NewIcon;
	
	public Transform Goal3Label;
	public Transform Goal3Reward;
	public Transform Goal3RewardLabel;
	public Transform Goal3Icon;
	public Transform Goal3CheckIcon;
	public Transform Goal3ScrewSprite;
	public Transform Goal3NewIcon;
	
	/// <summary>
	/// The x scale of this transform is the bar width, from 0 (no goals done) to 170 (all done).
	/// </summary>
	public Transform GoalsProgress;
	
	/// <summary>
	/// GoalsGroup and GameFinished are switched as a pair, so only one of them is shown at a time.
	/// </summary>
	public GameObject GoalsGroup;
	public GameObject GameFinished;
	public GameObject ExtraButtons;
	public GameObject ClaimRewardButton;
	public GameObject ClaimRewardButtonBg;
	public GameObject ResumeButton;
	
	/// <summary>
	/// Start replaces both of these with assets loaded from Resources, so anything assigned in the
	/// inspector is overwritten.
	/// </summary>
	public GameObject pickupGoalsPrefab;
	public GameObject dustParticleSystem;
	public AudioClip fireworksShootClip;
	public AudioClip fireworksLongClip;
	public AudioClip fireworksShortClip;
	public AudioClip pickupSfx;
	
	
	
	
	
	
	
	
	
	
	// Use this for initialization
	void Start ()
	{
		// Both assets must exist under a Resources folder with exactly these names. The fireworks
		// coroutine instantiates them.
		pickupGoalsPrefab = Resources.Load("PickupGoals") as GameObject;
		dustParticleSystem = Resources.Load("GoalsParticleSystem") as GameObject;
		Goal1NewIcon.gameObject.SetActive(false);
		Goal2NewIcon.gameObject.SetActive(false);
		Goal3NewIcon.gameObject.SetActive(false);
		
		// Fills the rows straight away so the panel is correct on its first frame.
		UpdateGoals();
	}
	
	void Update()
	{
		// Nothing happens unless the game is paused.
		if (GameState.Instance.pauseOn)
		{
			if (GameState.Instance.goalsOn)
			{
				if (ClaimRewardButton.activeSelf)
				{
					// The absolute sine keeps the brightness between 0.8 and 1.0, with a period of
					// π/4 (about 0.79 s). For example, at t = 0 the value is 0.8, and at t ≈ 0.39
					// s it is sin(π/2)·0.2 + 0.8 = 1.0.
					float color=Mathf.Abs(Mathf.Sin(Time.time*4f))*0.2f+0.8f;
					ClaimRewardButtonBg.GetComponent<SpriteRenderer>().color = new Color(color, color, color);
				}
			} else
			{
				// With the goals view closed, the "new" tags are dropped, so each tag is seen in
				// at most one visit to the goals view.
				if (Goal1NewIcon.gameObject.activeSelf)
				{
					Goal1NewIcon.gameObject.SetActive(false);
				}
				if (Goal2NewIcon.gameObject.activeSelf)
				{
					Goal2NewIcon.gameObject.SetActive(false);
				}
				if (Goal3NewIcon.gameObject.activeSelf)
				{
					Goal3NewIcon.gameObject.SetActive(false);
				}
			}
		}
	}
	
	
	
	
	/// <summary>
	/// _id is the 0-based row. Both coroutines wait _order seconds first, so rows hidden in one
	/// claim with orders 0, 1 and 2 collapse and burst at 0 s, 1 s and 2 s.
	/// </summary>
	public void HideGoal(int _id, int _order, bool _last)
	{
		StartCoroutine(animateHideGoal(_id, _order, _last));
		StartCoroutine(animateFireworksGoal(_id, _order));	
	}

	
	IEnumerator animateFireworksGoal(int _id, int _order)
	{
		yield return new WaitForSeconds( _order*1.0f );
		// Row 1's icon is the default position, so any _id other than 1 or 2 fires from row 1.
		Vector3 pos = Goal1Icon.transform.position;
		if (_id == 1)
		{
			pos = Goal2Icon.transform.position;
		} else if (_id == 2)
		{
			pos = Goal3Icon.transform.position;
		}
			
		
		
		// The long clip starts once per burst, at the world origin and not at the row.
		GameState.PlayClipAtPoint(fireworksLongClip, Vector3.zero);
	
		// The loop spawns 40 pickups. Each is placed 0–140 units right of the icon at the icon's
		// height.
		for (int i = 0; i < 40; i++)
		{
			Vector3 startPos = new Vector3(pos.x+Random.Range(0.0f, 140.0f), pos.y, pos.z);
			// Dust spawns on even i only, which gives 20 particle systems per burst.
			if (i % 2 == 0)
			{
				GameObject dust = Instantiate(dustParticleSystem, startPos, Quaternion.identity) as GameObject;
				// Parenting to the pause screen makes the effects move, hide and be destroyed
				// along with it.
				dust.transform.parent = transform;
				dust.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
				// The dust is put on the UI sorting layer and the UI physics/render layer so it
				// draws with the pause screen's sprites.
				dust.renderer.sortingLayerName = "UI";
				dust.renderer.sortingOrder = 8;
				dust.layer = LayerMask.NameToLayer("UI");
			} 
			GameObject pickup = Instantiate(pickupGoalsPrefab, startPos, Quaternion.identity) as GameObject;
			pickup.transform.parent = transform;
			
			// This is true for i = 5, 15, 25 and 35, so four short clips layer over the long one.
			if (i % 10 == 5)
			{
				GameState.PlayClipAtPoint(fireworksShortClip, Vector3.zero);
			}
			
			// A coroutine resumes at most once per frame, so this tiny wait spreads the 40 spawns
			// over roughly 40 frames.
			yield return new WaitForSeconds(0.005f);
		}
	}
	
	/// <summary>
	/// After the _order delay, the row's six parts shrink in height from full size towards 0 over
	/// 0.3 s. Their x and z scales are kept.
	/// </summary>
	IEnumerator animateHideGoal(int _id, int _order, bool _last)
	{
		yield return new WaitForSeconds( _order*1.0f );
		
		float timer = 0;
		float length = 0.3f;
		
		// t runs from 0 up to just below 1. The loop exits on the first frame where the elapsed
		// time reaches 0.3, without a final write at t = 1.
		while (timer < length)
		{
			float t = timer/length;
			if (_id == 0)
			{
				Goal1Icon.transform.localScale = new Vector3(
					Goal1Icon.transform.localScale.x,
					Mathf.Lerp (12.0f, 0.0f, t),
					Goal1Icon.transform.localScale.z);
				Goal1CheckIcon.transform.localScale = new Vector3(
					Goal1CheckIcon.transform.localScale.x,
					Mathf.Lerp (10.0f, 0.0f, t),
					Goal1CheckIcon.transform.localScale.z);	
				Goal1Label.transform.localScale = new Vector3(
					Goal1Label.transform.localScale.x,
					Mathf.Lerp (0.07f, 0.0f, t),
					Goal1Label.transform.localScale.z);				
				Goal1RewardLabel.transform.localScale = new Vector3(
					Goal1RewardLabel.transform.localScale.x,
					Mathf.Lerp (0.07f, 0.0f, t),
					Goal1RewardLabel.transform.localScale.z);
				Goal1Reward.transform.localScale = new Vector3(
					Goal1Reward.transform.localScale.x,
					Mathf.Lerp (0.07f, 0.0f, t),
					Goal1Reward.transform.localScale.z);
				Goal1ScrewSprite.transform.localScale = new Vector3(
					Goal1ScrewSprite.transform.localScale.x,
					Mathf.Lerp (5.0f, 0.0f, t),
					Goal1ScrewSprite.transform.localScale.z);
			} else
			if (_id == 1)
			{
				Goal2Icon.transform.localScale = new Vector3(
					Goal2Icon.transform.localScale.x,
					Mathf.Lerp (12.0f, 0.0f, t),
					Goal2Icon.transform.localScale.z);
				Goal2CheckIcon.transform.localScale = new Vector3(
					Goal2CheckIcon.transform.localScale.x,
					Mathf.Lerp (10.0f, 0.0f, t),
					Goal2CheckIcon.transform.localScale.z);
				Goal2Label.transform.localScale = new Vector3(
					Goal2Label.transform.localScale.x,
					Mathf.Lerp (0.07f, 0.0f, t),
					Goal2Label.transform.localScale.z);				
				Goal2RewardLabel.transform.localScale = new Vector3(
					Goal2RewardLabel.transform.localScale.x,
					Mathf.Lerp (0.07f, 0.0f, t),
					Goal2RewardLabel.transform.localScale.z);
				Goal2Reward.transform.localScale = new Vector3(
					Goal2Reward.transform.localScale.x,
					Mathf.Lerp (0.07f, 0.0f, t),
					Goal2Reward.transform.localScale.z);
				Goal2ScrewSprite.transform.localScale = new Vector3(
					Goal2ScrewSprite.transform.localScale.x,
					Mathf.Lerp (5.0f, 0.0f, t),
					Goal2ScrewSprite.transform.localScale.z);
			} else
			if (_id == 2)
			{
				Goal3Icon.transform.localScale = new Vector3(
					Goal3Icon.transform.localScale.x,
					Mathf.Lerp (12.0f, 0.0f, t),
					Goal3Icon.transform.localScale.z);
				Goal3CheckIcon.transform.localScale = new Vector3(
					Goal3CheckIcon.transform.localScale.x,
					Mathf.Lerp (10.0f, 0.0f, t),
					Goal3CheckIcon.transform.localScale.z);
				Goal3Label.transform.localScale = new Vector3(
					Goal3Label.transform.localScale.x,
					Mathf.Lerp (0.07f, 0.0f, t),
					Goal3Label.transform.localScale.z);				
				Goal3RewardLabel.transform.localScale = new Vector3(
					Goal3RewardLabel.transform.localScale.x,
					Mathf.Lerp (0.07f, 0.0f, t),
					Goal3RewardLabel.transform.localScale.z);
				Goal3Reward.transform.localScale = new Vector3(
					Goal3Reward.transform.localScale.x,
					Mathf.Lerp (0.07f, 0.0f, t),
					Goal3Reward.transform.localScale.z);
				Goal3ScrewSprite.transform.localScale = new Vector3(
					Goal3ScrewSprite.transform.localScale.x,
					Mathf.Lerp (5.0f, 0.0f, t),
					Goal3ScrewSprite.transform.localScale.z);
			}
			
			// Time.deltaTime is scaled time, so this animation only advances while timeScale is
			// above 0.
			timer += Time.deltaTime;
			yield return null;
		}
		
		
		
		// The replacement is requested only after the collapse, so the new goal's data is not
		// written into a row that is still visible. _last is passed through unchanged.
		GameState.Instance.replaceCompletedGoal(_id, _last);
		
		

	}
	
	/// <summary>
	/// Hides all three "new" tags at once.
	/// </summary>
	public void ClearNewTags()
	{
		Goal1NewIcon.gameObject.SetActive(false);
		Goal2NewIcon.gameObject.SetActive(false);
		Goal3NewIcon.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// When this is the last row of a claim and every goal is now complete, the finished panel
	/// replaces the goals rows and Claim replaces Resume.
	/// </summary>
	public void ShowGoal(int _id, bool _last)
	{
		if (_last && GameState.completedGoalsCount == GameState.goals.Count)
		{
			GoalsGroup.SetActive(false);
			GameFinished.SetActive(true);
			ClaimRewardButton.SetActive(true);
			ResumeButton.SetActive(false);
		}
		bool animating = false;
		// A row grows back only if its slot holds a goal, its icon renderer is on (UpdateGoals
		// turns it off for empty slots), and its height is still below 1. A height below 1 is the
		// sign that it was collapsed by animateHideGoal. A row already at full size is left as it
		// is.
		if (_id == 0 && GameState.Instance.active_goals[0]>=0 && Goal1Icon.GetComponent<SpriteRenderer>().enabled)
		{
			if (Goal1Icon.transform.localScale.y < 1.0f)
			{
				StartCoroutine(animateShowGoal(0, _last));
				animating = true;
			}	
		}
		if (_id == 1 && GameState.Instance.active_goals[1]>=0 && Goal2Icon.GetComponent<SpriteRenderer>().enabled)
		{
			if (Goal2Icon.transform.localScale.y < 1.0f)
			{
				StartCoroutine(animateShowGoal(1, _last));
				animating = true;
			}	
		}
		if (_id == 2 && GameState.Instance.active_goals[2]>=0 && Goal3Icon.GetComponent<SpriteRenderer>().enabled)
		{
			if (Goal3Icon.transform.localScale.y < 1.0f)
			{
				StartCoroutine(animateShowGoal(2, _last));
				animating = true;
			}	
		}
		
		// If a row animation started, the claim ends when it finishes; otherwise it ends here.
		if (_last && !animating)
		{
			GameState.claimingReward = false;
			GameState.Instance.defragmentGoals();
		}
		
	}
	
	/// <summary>
	/// This mirrors animateHideGoal with no start delay: each part grows in height from 0 to its
	/// full size over 0.3 s.
	/// </summary>
	IEnumerator animateShowGoal(int _id, bool _last)
	{

		float timer = 0;
		float length = 0.3f;

		while (timer < length)
		{
			float t = timer/length;
			if (_id == 0)
			{
				Goal1Icon.transform.localScale = new Vector3(
					Goal1Icon.transform.localScale.x,
					Mathf.Lerp (0.0f, 12.0f, t),
					Goal1Icon.transform.localScale.z);
				Goal1CheckIcon.transform.localScale = new Vector3(
					Goal1CheckIcon.transform.localScale.x,
					Mathf.Lerp (0.0f, 10.0f, t),
					Goal1CheckIcon.transform.localScale.z);	
				Goal1Label.transform.localScale = new Vector3(
					Goal1Label.transform.localScale.x,
					Mathf.Lerp (0.0f, 0.07f, t),
					Goal1Label.transform.localScale.z);				
				Goal1RewardLabel.transform.localScale = new Vector3(
					Goal1RewardLabel.transform.localScale.x,
					Mathf.Lerp (0.0f, 0.07f, t),
					Goal1RewardLabel.transform.localScale.z);
				Goal1Reward.transform.localScale = new Vector3(
					Goal1Reward.transform.localScale.x,
					Mathf.Lerp (0.0f, 0.07f, t),
					Goal1Reward.transform.localScale.z);
				Goal1ScrewSprite.transform.localScale = new Vector3(
					Goal1ScrewSprite.transform.localScale.x,
					Mathf.Lerp (0.0f, 5.0f, t),
					Goal1ScrewSprite.transform.localScale.z);
			} else
			if (_id == 1)
			{
				Goal2Icon.transform.localScale = new Vector3(
					Goal2Icon.transform.localScale.x,
					Mathf.Lerp (0.0f, 12.0f, t),
					Goal2Icon.transform.localScale.z);
				Goal2CheckIcon.transform.localScale = new Vector3(
					Goal2CheckIcon.transform.localScale.x,
					Mathf.Lerp (0.0f, 10.0f, t),
					Goal2CheckIcon.transform.localScale.z);
				Goal2Label.transform.localScale = new Vector3(
					Goal2Label.transform.localScale.x,
					Mathf.Lerp (0.0f, 0.07f, t),
					Goal2Label.transform.localScale.z);				
				Goal2RewardLabel.transform.localScale = new Vector3(
					Goal2RewardLabel.transform.localScale.x,
					Mathf.Lerp (0.0f, 0.07f, t),
					Goal2RewardLabel.transform.localScale.z);
				Goal2Reward.transform.localScale = new Vector3(
					Goal2Reward.transform.localScale.x,
					Mathf.Lerp (0.0f, 0.07f, t),
					Goal2Reward.transform.localScale.z);
				Goal2ScrewSprite.transform.localScale = new Vector3(
					Goal2ScrewSprite.transform.localScale.x,
					Mathf.Lerp (0.0f, 5.0f, t),
					Goal2ScrewSprite.transform.localScale.z);
			} else
			if (_id == 2)
			{
				Goal3Icon.transform.localScale = new Vector3(
					Goal3Icon.transform.localScale.x,
					Mathf.Lerp (0.0f, 12.0f, t),
					Goal3Icon.transform.localScale.z);
				Goal3CheckIcon.transform.localScale = new Vector3(
					Goal3CheckIcon.transform.localScale.x,
					Mathf.Lerp (0.0f, 10.0f, t),
					Goal3CheckIcon.transform.localScale.z);
				Goal3Label.transform.localScale = new Vector3(
					Goal3Label.transform.localScale.x,
					Mathf.Lerp (0.0f, 0.07f, t),
					Goal3Label.transform.localScale.z);				
				Goal3RewardLabel.transform.localScale = new Vector3(
					Goal3RewardLabel.transform.localScale.x,
					Mathf.Lerp (0.0f, 0.07f, t),
					Goal3RewardLabel.transform.localScale.z);
				Goal3Reward.transform.localScale = new Vector3(
					Goal3Reward.transform.localScale.x,
					Mathf.Lerp (0.0f, 0.07f, t),
					Goal3Reward.transform.localScale.z);
				Goal3ScrewSprite.transform.localScale = new Vector3(
					Goal3ScrewSprite.transform.localScale.x,
					Mathf.Lerp (0.0f, 5.0f, t),
					Goal3ScrewSprite.transform.localScale.z);
			}
			
			timer += Time.deltaTime;
			yield return null;
		}
		
		// The tag is set from the slot's state after the animation, so a row that grew back but
		// whose slot is now empty shows no tag.
		if (_id == 0)
		{
			if (GameState.Instance.active_goals[0]>=0)
			{
				Goal1NewIcon.gameObject.SetActive(true);
			} else
			{
				Goal1NewIcon.gameObject.SetActive(false);
			}
		}
		
		if (_id == 1)
		{
			if (GameState.Instance.active_goals[1]>=0)
			{
				Goal2NewIcon.gameObject.SetActive(true);
			} else
			{
				Goal2NewIcon.gameObject.SetActive(false);
			}
		}		
		
		if (_id == 2)
		{
			if (GameState.Instance.active_goals[2]>=0)
			{
				Goal3NewIcon.gameObject.SetActive(true);
			} else
			{
				Goal3NewIcon.gameObject.SetActive(false);
			}
		}		
		
		
		// Clearing claimingReward here lets UpdateGoals reset scales and switch panels again.
		// Clearing it before the animation ended would allow UpdateGoals to snap rows to full size
		// mid-animation.
		if (_last)
		{
			GameState.claimingReward = false;
			GameState.Instance.defragmentGoals();		
		}
		
	}
	
	/// <summary>
	/// Moves every tag up one row: row 1 takes row 2's tag, row 2 takes row 3's, and row 3 is
	/// cleared. Row 2 is read before it is overwritten, so this order must be kept.
	/// </summary>
	public void shiftNewGoalsTags()
	{
		if (Goal2NewIcon.gameObject.activeSelf)
		{
			Goal1NewIcon.gameObject.SetActive(true);
		} else
		{
			Goal1NewIcon.gameObject.SetActive(false);
		}

		if (Goal3NewIcon.gameObject.activeSelf)
		{
			Goal2NewIcon.gameObject.SetActive(true);
		} else
		{
			Goal2NewIcon.gameObject.SetActive(false);
		}

		Goal3NewIcon.gameObject.SetActive(false);
	}
	
	public void UpdateGoals()
	{
		
		
		// For example, 4 of 10 goals done gives "4/10 goals completed".
		GoalsCountLabel.GetComponent<tk2dTextMesh>().text = GameState.completedGoalsCount+"/"+GameState.goals.Count+" goals completed";
		// The float cast avoids integer division. With 4 of 10, the width is 0.4 × 170 = 68.
		GoalsProgress.transform.localScale = new Vector3((float)GameState.completedGoalsCount/GameState.goals.Count*170.0f, 20.0f, 1.0f);
		
		// The panel is only switched when neither flag is set, so a claim in progress keeps
		// whichever panel ShowGoal chose.
		if (!GameState.claimingReward && !GameState.Instance.goalCompleted)
		{
			if (GameState.completedGoalsCount == GameState.goals.Count)
			{
				if (!GameFinished.activeSelf)
				{
					GoalsGroup.SetActive(false);
					GameFinished.SetActive(true);
				} 
				// gameFinished is set on every call while all goals are complete, not only when
				// the panel changes.
				GameState.Instance.gameFinished = true;
			} else
			{
				if (GameFinished.activeSelf)
				{
					GoalsGroup.SetActive(true);
					GameFinished.SetActive(false);
				}
			}
		}
		
		string leadingZero = string.Empty;
		string countString = string.Empty;
		if (GameState.Instance.active_goals[0]>=0)
		{
			// Icon ids below 10 get a leading zero: iconId 7 loads "goal07" and iconId 12 loads
			// "goal12", both from goalIconsAtlasPath.
			leadingZero = GameState.goals[GameState.Instance.active_goals[0]].iconId > 9 ? string.Empty : "0";
			Goal1Icon.GetComponent<SpriteRenderer>().enabled = true;
			Goal1Icon.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(GameState.Instance.goalIconsAtlasPath+"goal"+leadingZero+GameState.goals[GameState.Instance.active_goals[0]].iconId);	
			// The count is rounded up on both sides, so currentValue 2.3 with goalValue 5 shows "
			// (3/5)". Goals without displayCount show only their description.
			countString = GameState.goals[GameState.Instance.active_goals[0]].displayCount ? " ("+Mathf.CeilToInt(GameState.goals[GameState.Instance.active_goals[0]].currentValue) + "/"+Mathf.CeilToInt(GameState.goals[GameState.Instance.active_goals[0]].goalValue)+")" : string.Empty;
			Goal1Label.GetComponent<tk2dTextMesh>().text = GameState.goals[GameState.Instance.active_goals[0]].description + countString;
			Goal1RewardLabel.GetComponent<tk2dTextMesh>().text = GameState.goals[GameState.Instance.active_goals[0]].reward.ToString();
			// The check mark is shown only for completed goals. Completed rows are also tinted
			// greenGoalColor, and open rows are reset to white.
			Goal1CheckIcon.GetComponent<SpriteRenderer>().enabled = GameState.goals[GameState.Instance.active_goals[0]].completed;
			Goal1Reward.GetComponent<tk2dTextMesh>().text = "Reward:";
			Goal1ScrewSprite.GetComponent<SpriteRenderer>().enabled = true;
			
			if (GameState.goals[GameState.Instance.active_goals[0]].completed)
			{
				Goal1Label.GetComponent<tk2dTextMesh>().color = GameState.greenGoalColor;
				Goal1RewardLabel.GetComponent<tk2dTextMesh>().color = GameState.greenGoalColor;
				Goal1ScrewSprite.GetComponent<SpriteRenderer>().color = GameState.greenGoalColor;
			} else
			{
				Goal1Label.GetComponent<tk2dTextMesh>().color = Color.white;
				Goal1RewardLabel.GetComponent<tk2dTextMesh>().color = Color.white;
				Goal1ScrewSprite.GetComponent<SpriteRenderer>().color = Color.white;
			}
			
			
			// During a claim, the scales belong to the hide and show coroutines. Otherwise the row
			// is snapped to full height.
			if (!GameState.claimingReward)
			{
				Goal1Icon.transform.localScale = new Vector3(Goal1Icon.transform.localScale.x, 12.0f, Goal1Icon.transform.localScale.z);
				Goal1CheckIcon.transform.localScale = new Vector3(Goal1CheckIcon.transform.localScale.x, 10.0f, Goal1CheckIcon.transform.localScale.z);
				Goal1Label.transform.localScale = new Vector3(Goal1Label.transform.localScale.x, 0.07f, Goal1Label.transform.localScale.z);
				Goal1RewardLabel.transform.localScale = new Vector3(Goal1RewardLabel.transform.localScale.x, 0.07f, Goal1RewardLabel.transform.localScale.z);
				Goal1Reward.transform.localScale = new Vector3(Goal1Reward.transform.localScale.x, 0.07f, Goal1Reward.transform.localScale.z);
				Goal1ScrewSprite.transform.localScale = new Vector3(Goal1ScrewSprite.transform.localScale.x, 5.0f, Goal1ScrewSprite.transform.localScale.z);
			}
		} else
		{
			// For an empty slot every part is blanked. The disabled icon renderer is also what
			// makes ShowGoal skip this row.
			Goal1Icon.GetComponent<SpriteRenderer>().enabled = false;
			Goal1Label.GetComponent<tk2dTextMesh>().text = string.Empty;
			Goal1RewardLabel.GetComponent<tk2dTextMesh>().text = string.Empty;
			Goal1CheckIcon.GetComponent<SpriteRenderer>().enabled = false;
			Goal1Reward.GetComponent<tk2dTextMesh>().text = string.Empty;
			Goal1ScrewSprite.GetComponent<SpriteRenderer>().enabled = false;
		}
		
		// Row 2 is filled the same way from active_goals[1].
		if (GameState.Instance.active_goals[1]>=0)
		{
			leadingZero = GameState.goals[GameState.Instance.active_goals[1]].iconId > 9 ? string.Empty : "0";
			Goal2Icon.GetComponent<SpriteRenderer>().enabled = true;
			Goal2Icon.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(GameState.Instance.goalIconsAtlasPath+"goal"+leadingZero+GameState.goals[GameState.Instance.active_goals[1]].iconId);
			countString = GameState.goals[GameState.Instance.active_goals[1]].displayCount ? " ("+Mathf.CeilToInt(GameState.goals[GameState.Instance.active_goals[1]].currentValue) + "/"+Mathf.CeilToInt(GameState.goals[GameState.Instance.active_goals[1]].goalValue)+")" : string.Empty;
			Goal2Label.GetComponent<tk2dTextMesh>().text = GameState.goals[GameState.Instance.active_goals[1]].description + countString;
			Goal2RewardLabel.GetComponent<tk2dTextMesh>().text = GameState.goals[GameState.Instance.active_goals[1]].reward.ToString();
			Goal2CheckIcon.GetComponent<SpriteRenderer>().enabled = GameState.goals[GameState.Instance.active_goals[1]].completed;
			Goal2Reward.GetComponent<tk2dTextMesh>().text = "Reward:";
			Goal2ScrewSprite.GetComponent<SpriteRenderer>().enabled = true;
			
			if (GameState.goals[GameState.Instance.active_goals[1]].completed)
			{
				Goal2Label.GetComponent<tk2dTextMesh>().color = GameState.greenGoalColor;
				Goal2RewardLabel.GetComponent<tk2dTextMesh>().color = GameState.greenGoalColor;
				Goal2ScrewSprite.GetComponent<SpriteRenderer>().color = GameState.greenGoalColor;
			} else
			{
				Goal2Label.GetComponent<tk2dTextMesh>().color = Color.white;
				Goal2RewardLabel.GetComponent<tk2dTextMesh>().color = Color.white;
				Goal2ScrewSprite.GetComponent<SpriteRenderer>().color = Color.white;
			}
			
			
			if (!GameState.claimingReward)
			{
				Goal2Icon.transform.localScale = new Vector3(Goal2Icon.transform.localScale.x, 12.0f, Goal2Icon.transform.localScale.z);
				Goal2CheckIcon.transform.localScale = new Vector3(Goal2CheckIcon.transform.localScale.x, 10.0f, Goal2CheckIcon.transform.localScale.z);
				Goal2Label.transform.localScale = new Vector3(Goal2Label.transform.localScale.x, 0.07f, Goal2Label.transform.localScale.z);
				Goal2RewardLabel.transform.localScale = new Vector3(Goal2RewardLabel.transform.localScale.x, 0.07f, Goal2RewardLabel.transform.localScale.z);
				Goal2Reward.transform.localScale = new Vector3(Goal2Reward.transform.localScale.x, 0.07f, Goal2Reward.transform.localScale.z);
				Goal2ScrewSprite.transform.localScale = new Vector3(Goal2ScrewSprite.transform.localScale.x, 5.0f, Goal2ScrewSprite.transform.localScale.z);
			}
		} else
		{
			Goal2Icon.GetComponent<SpriteRenderer>().enabled = false;
			Goal2Label.GetComponent<tk2dTextMesh>().text = string.Empty;
			Goal2RewardLabel.GetComponent<tk2dTextMesh>().text = string.Empty;
			Goal2CheckIcon.GetComponent<SpriteRenderer>().enabled = false;
			Goal2Reward.GetComponent<tk2dTextMesh>().text = string.Empty;
			Goal2ScrewSprite.GetComponent<SpriteRenderer>().enabled = false;
		}		
		
		// Row 3 is filled the same way from active_goals[2].
		if (GameState.Instance.active_goals[2]>=0)
		{
			leadingZero = GameState.goals[GameState.Instance.active_goals[2]].iconId > 9 ? string.Empty : "0";
			Goal3Icon.GetComponent<SpriteRenderer>().enabled = true;
			Goal3Icon.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(GameState.Instance.goalIconsAtlasPath+"goal"+leadingZero+GameState.goals[GameState.Instance.active_goals[2]].iconId);	
			countString = GameState.goals[GameState.Instance.active_goals[2]].displayCount ? " ("+Mathf.CeilToInt(GameState.goals[GameState.Instance.active_goals[2]].currentValue) + "/"+Mathf.CeilToInt(GameState.goals[GameState.Instance.active_goals[2]].goalValue)+")" : string.Empty;
			Goal3Label.GetComponent<tk2dTextMesh>().text = GameState.goals[GameState.Instance.active_goals[2]].description + countString;
			Goal3RewardLabel.GetComponent<tk2dTextMesh>().text = GameState.goals[GameState.Instance.active_goals[2]].reward.ToString();
			Goal3CheckIcon.GetComponent<SpriteRenderer>().enabled = GameState.goals[GameState.Instance.active_goals[2]].completed;
			Goal3Reward.GetComponent<tk2dTextMesh>().text = "Reward:";
			Goal3ScrewSprite.GetComponent<SpriteRenderer>().enabled = true;
			
			if (GameState.goals[GameState.Instance.active_goals[2]].completed)
			{
				Goal3Label.GetComponent<tk2dTextMesh>().color = GameState.greenGoalColor;
				Goal3RewardLabel.GetComponent<tk2dTextMesh>().color = GameState.greenGoalColor;
				Goal3ScrewSprite.GetComponent<SpriteRenderer>().color = GameState.greenGoalColor;
			} else
			{
				Goal3Label.GetComponent<tk2dTextMesh>().color = Color.white;
				Goal3RewardLabel.GetComponent<tk2dTextMesh>().color = Color.white;
				Goal3ScrewSprite.GetComponent<SpriteRenderer>().color = Color.white;
			}
			
			
			if (!GameState.claimingReward)
			{			
				Goal3Icon.transform.localScale = new Vector3(Goal3Icon.transform.localScale.x, 12.0f, Goal3Icon.transform.localScale.z);
				Goal3CheckIcon.transform.localScale = new Vector3(Goal3CheckIcon.transform.localScale.x, 10.0f, Goal3CheckIcon.transform.localScale.z);
				Goal3Label.transform.localScale = new Vector3(Goal3Label.transform.localScale.x, 0.07f, Goal3Label.transform.localScale.z);
				Goal3RewardLabel.transform.localScale = new Vector3(Goal3RewardLabel.transform.localScale.x, 0.07f, Goal3RewardLabel.transform.localScale.z);
				Goal3Reward.transform.localScale = new Vector3(Goal3Reward.transform.localScale.x, 0.07f, Goal3Reward.transform.localScale.z);
				Goal3ScrewSprite.transform.localScale = new Vector3(Goal3ScrewSprite.transform.localScale.x, 5.0f, Goal3ScrewSprite.transform.localScale.z);
			}
		} else
		{
			Goal3Icon.GetComponent<SpriteRenderer>().enabled = false;
			Goal3Label.GetComponent<tk2dTextMesh>().text = string.Empty;
			Goal3RewardLabel.GetComponent<tk2dTextMesh>().text = string.Empty;
			Goal3CheckIcon.GetComponent<SpriteRenderer>().enabled = false;
			Goal3Reward.GetComponent<tk2dTextMesh>().text = string.Empty;
			Goal3ScrewSprite.GetComponent<SpriteRenderer>().enabled = false;
		}				
	}

}
