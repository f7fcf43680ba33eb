/*
 * Lays out the spaceship shop screen and scrolls its list of upgrades. Start positions the
 * computer, the buttons, the pickup counter and a spawned player character from the screen size.
 * It also records the x used for rows. On the first Update the rows are spawned from
 * GameState.upgrades under upgradesList. Later frames drag or wheel-scroll that list, fling it
 * with decaying inertia and spring it back inside its bounds. RefreshItems asks every row and the
 * character to redraw after the shared upgrade state changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpaceshipScreenScript : MonoBehaviour
{
	
	public GameObject playerCharacter;
	
	public Transform background;
	
	public Transform computer;
	
	public Transform upgradesList;
	
	public Transform playButton;
	
	public Transform playButtonBackground;
	
	public Transform mainMenuButton;
	
	public Transform pickupsCount;
	
	public Transform pickupsCountShadow;
	
	public Transform pickupsCountLabel;
	
	public AudioClip purchaseSfx;
	
	public AudioClip noMoney1Sfx;
	
	public AudioClip noMoney2Sfx;
	
	float scale;
	float cam_scale;
	
	/// <summary>
	/// False until the first Update has spawned the rows; Start must run first because the rows use
	/// shopItemXPos.
	/// </summary>
	bool inited;
	
	float shopItemXPos;
	
	bool draggingList;
	
	/// <summary>
	/// Reset on each press and set when a single drag or scroll step exceeds 3 units.
	/// </summary>
	public bool listMoved;
	
	/// <summary>
	/// Inertia in units per second, applied only while not dragging; positive values move the list
	/// down.
	/// </summary>
	float listVelocity;
	
	Vector3 dragStart = Vector3.zero;
	
	GameObject[] shopItems;
	
	// Use this for initialization
	void Start ()
	{
		
		// cam_scale is screen pixels per world unit; scale turns a pixel size on a 768-tall screen
		// into world units. Example: height 768 and orthographic size 96 give cam_scale 4 and
		// scale 0.25, so 20f*scale is 5 units.
		cam_scale = Screen.height / (GameScript.UICamera.camera.orthographicSize * 2);
		scale = Screen.height / 768f / cam_scale;
		
		float compWidth = computer.renderer.bounds.size.x;
		
		float buttonWidth = playButtonBackground.renderer.bounds.size.x;
		
		float cScale = 90f;
		float cChar = 15f;
		
		// If the width left beside the computer fits more than 2.15 button widths, the two buttons
		// sit side by side at the right edge and the character is drawn larger and lower;
		// otherwise they share one column.
		if (Screen.width / cam_scale - compWidth > buttonWidth * 2.15f) {
			playButton.transform.localPosition = new Vector3 (Screen.width * 0.5f / cam_scale - buttonWidth * 0.5f - 20f*scale, playButton.transform.localPosition.y, playButton.transform.localPosition.z);
			mainMenuButton.transform.localPosition = new Vector3 (Screen.width * 0.5f / cam_scale - buttonWidth * 1.5f - 40f*scale, playButton.transform.localPosition.y, mainMenuButton.transform.localPosition.z);
			cScale = 110f;
			cChar = 5f;
		} else {
			playButton.transform.localPosition = new Vector3 (Screen.width * 0.5f / cam_scale - buttonWidth * 0.5f - 35f*scale, playButton.transform.localPosition.y, playButton.transform.localPosition.z);
			mainMenuButton.transform.localPosition = new Vector3 (Screen.width * 0.5f / cam_scale - buttonWidth * 0.5f - 35f*scale, mainMenuButton.transform.localPosition.y, mainMenuButton.transform.localPosition.z);
			cScale = 90f;
			cChar = 15f;
		}
		
		// Left edge of the computer sits 20 reference pixels from the screen's left edge.
		computer.transform.localPosition = new Vector3 (-Screen.width * 0.5f / cam_scale + 20f*scale + compWidth * 0.5f, 0, 0);
		
		// Computer's right edge plus half the remaining width; the pickup counter and the
		// character are centred on it.
		float playerCenter = -Screen.width * 0.5f / cam_scale + 20f*scale + compWidth + (Screen.width / cam_scale - compWidth) / 2;
		
		pickupsCount.transform.localPosition = new Vector3 (playerCenter, pickupsCount.transform.localPosition.y, pickupsCount.transform.localPosition.z);
		
		shopItemXPos = -Screen.width * 0.5f / cam_scale + 20f*scale + compWidth * 0.5f;
		
		playerCharacter = Instantiate (Resources.Load ("PlayerCharacter"), Vector3.zero, Quaternion.identity) as GameObject;
							
		playerCharacter.transform.parent = transform;
		
		playerCharacter.transform.localPosition = new Vector3 (playerCenter, cChar, 0);
							
		playerCharacter.transform.localScale = new Vector3(cScale, cScale, 1);
		
		// The spawned character is moved onto the UI layer so the UI camera renders it.
		GameState.SetLayerRecursively (playerCharacter, LayerMask.NameToLayer ("UI"), "UI", 20);
	}
	
	/// <summary>
	/// Expects the rows to exist, so it must not run before the first Update has built shopItems.
	/// </summary>
	public void RefreshItems() {
		
		foreach(GameObject _obj in shopItems) {
			_obj.GetComponent<ShopItemScript>().RefreshItem();
		}
		
		playerCharacter.GetComponent<PlayerCharacterScript>().Refresh();
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		if (!inited) {
			int currentIndex = 0;
			
			shopItems = new GameObject[GameState.upgrades.Count];
			
			foreach (KeyValuePair<upgradeId, GameState.Upgrade> _upgrade in GameState.upgrades) {
				GameObject shopItem = Instantiate (Resources.Load ("ShopItem"), Vector3.zero, Quaternion.identity) as GameObject;
							
				shopItem.transform.parent = upgradesList.transform;
				
				// Rows are 23 units apart starting at y 40, in dictionary order; index 3 sits at
				// 40 - 69 = -29.
				shopItem.transform.localPosition = new Vector3 (shopItemXPos, 40f - 23f * currentIndex, 0);
				
				shopItem.GetComponent<ShopItemScript> ().SetItem (_upgrade.Value);
				
				shopItems [currentIndex] = shopItem;
				
				++ currentIndex;
				
			}
			
			inited = true;
		}
		
		pickupsCountLabel.GetComponent<tk2dTextMesh> ().text = String.Format("{0:n0}", GameState.Instance.pickupsTotalCount);
		pickupsCountShadow.GetComponent<tk2dTextMesh> ().text = String.Format("{0:n0}", GameState.Instance.pickupsTotalCount);

		if (Input.GetMouseButtonDown (0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)) {
			
			// Returning here also skips the spring-back and inertia steps for this frame.
			if (GameState.Instance.dialogOn) {
				return;
			}

			listMoved = false;
			
			Ray ray = new Ray (Vector3.zero, Vector3.zero);
			
			if (Input.GetMouseButtonDown (0)) {
				ray = GameScript.UICamera.camera.ScreenPointToRay (Input.mousePosition);
			} 
			
			if (Input.touchCount > 0) {
				ray = GameScript.UICamera.camera.ScreenPointToRay (Input.touches [0].position);
			} 
			
			RaycastHit[] hits;
			hits = Physics.RaycastAll (ray);
			
			//check hits on GameObjects with colliders
			foreach (RaycastHit hit in hits) {
				// A drag starts only when the press hits the computer's collider.
				if (hit.collider.transform == computer.transform) {
					draggingList = true;
					
					dragStart = ray.origin;
				} 
			}
		}
		
		if (Input.GetAxis ("Mouse X") != 0 || Input.GetAxis ("Mouse Y") != 0 || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved) || Input.GetAxis("Mouse ScrollWheel") != 0) {
			
			if (GameState.Instance.dialogOn) {
				return;
			}
			Ray ray = new Ray (Vector3.zero, Vector3.zero);
			
			if (Input.GetAxis ("Mouse X") != 0 || Input.GetAxis ("Mouse Y") != 0) {
				ray = GameScript.UICamera.camera.ScreenPointToRay (Input.mousePosition);
			}
			
			if (Input.touchCount > 0) {
				ray = GameScript.UICamera.camera.ScreenPointToRay (Input.touches [0].position);
			} 
			
			if (draggingList || Input.GetAxis("Mouse ScrollWheel") != 0) {
				
				float deltaVelocity = 0;
				
				if (Input.GetAxis ("Mouse ScrollWheel") != 0) {
					// A wheel step is scaled by 10 to list units; a drag uses the pointer's y
					// change since the last frame.
					deltaVelocity = Input.GetAxis ("Mouse ScrollWheel") * 10;
				} else {
					deltaVelocity = dragStart.y - ray.origin.y;
				}
				
				// dragStart becomes the previous-frame position, so each frame's delta is
				// incremental.
				dragStart = ray.origin;
				
				// Only deltas above 3 either way set listMoved and start inertia at 60 × delta per
				// second. Smaller deltas stop the inertia.
				if (Mathf.Abs(deltaVelocity) > 3) {
					listMoved = true;
					
					listVelocity = deltaVelocity * 60;
				}else {
					listVelocity = 0; 
				}
				
				// The list follows the pointer: moving up by 5 gives a delta of -5, which raises
				// the list by 5.
				upgradesList.transform.localPosition = new Vector3 (upgradesList.transform.localPosition.x, upgradesList.transform.localPosition.y - deltaVelocity, upgradesList.transform.localPosition.z);
			}
		}
		
		if (Input.GetMouseButtonUp (0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended)) {
			
			if (draggingList) {
				draggingList = false;
			}
			
			if (GameState.Instance.dialogOn) {
				return;
			}
		}
		
		
		// Spring-back toward the top bound 0: the step is 12·y per second, e.g. y -10 at 60 fps
		// moves to -8; within 0.05 it snaps to 0.
		if (!draggingList) {
			if(upgradesList.transform.localPosition.y < 0) {
				if(upgradesList.transform.localPosition.y > -0.05f) {
					upgradesList.transform.localPosition = new Vector3 (upgradesList.transform.localPosition.x, 0, upgradesList.transform.localPosition.z);
				}
				
				listVelocity = 0;
				
				float deltaVelocity = upgradesList.transform.localPosition.y * 60;
				upgradesList.transform.localPosition = new Vector3 (upgradesList.transform.localPosition.x, upgradesList.transform.localPosition.y - deltaVelocity * 0.2f * Time.deltaTime, upgradesList.transform.localPosition.z);
			} 
		}
		
		if (!draggingList) {
			// Bottom bound is Count·23 - 154, e.g. 76 for 10 upgrades; overshoot eases back the
			// same way as at the top.
			if(upgradesList.transform.localPosition.y > (GameState.upgrades.Count * 23f - 154f)) {
				if(upgradesList.transform.localPosition.y < (GameState.upgrades.Count * 23f - 154f + 0.05f)) {
					upgradesList.transform.localPosition = new Vector3 (upgradesList.transform.localPosition.x, GameState.upgrades.Count * 23f - 154f, upgradesList.transform.localPosition.z);
				}
				
				listVelocity = 0;
				
				float deltaVelocity = (upgradesList.transform.localPosition.y - (GameState.upgrades.Count * 23f - 154f)) * 60;
				upgradesList.transform.localPosition = new Vector3 (upgradesList.transform.localPosition.x, upgradesList.transform.localPosition.y - deltaVelocity * 0.2f * Time.deltaTime, upgradesList.transform.localPosition.z);
			} 
		}
		
		// Inertia decays by 0.9 per frame and stops below 0.1; 300 drops to 270, moving the list
		// 4.5 units at 60 fps.
		if (!draggingList && Mathf.Abs(listVelocity) > 0) {
			
			listVelocity = listVelocity * 0.9f;
			
			if (Mathf.Abs(listVelocity) < 0.1f) {
				listVelocity = 0; 
			}
			
			upgradesList.transform.localPosition = new Vector3 (upgradesList.transform.localPosition.x, upgradesList.transform.localPosition.y - listVelocity * Time.deltaTime, upgradesList.transform.localPosition.z);
		}
		
	}
}
