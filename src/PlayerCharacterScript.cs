/*
 * Shows or hides the player's sprite layers so the drawn character matches the equipped upgrades
 * in GameState.upgrades. Refresh first puts every renderer into the base look, then enables layers
 * for each equipped upgrade. It decides the head first, then a full body outfit, and only without
 * an outfit the separate body, arm and leg upgrades. isUpgradeEquipped answers each of these
 * checks.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerCharacterScript : MonoBehaviour 
{
	/// <summary>
	/// The chin, goggles and ear pieces are always switched together by one upgrade.
	/// </summary>
	public SpriteRenderer headBase;
	public SpriteRenderer headUpgradeChin;
	public SpriteRenderer headUpgradeGoogles;
	public SpriteRenderer headUpgradeEar;
	public SpriteRenderer headBikeBaron;
	public SpriteRenderer headSteampunk;
	
	/// <summary>
	/// bodyMagnet is enabled alongside whichever other body layer is shown, not in place of it.
	/// </summary>
	public SpriteRenderer bodyBase;
	public SpriteRenderer bodyUpgrade1;
	public SpriteRenderer bodyBikeBaron;
	public SpriteRenderer bodySteampunk;
	public SpriteRenderer bodyMagnet;
	
	public SpriteRenderer leftArmBase;
	public SpriteRenderer rightArmBase;
	
	/// <summary>
	/// Upgrade1 arm sprites replace the base arms, while Upgrade2 arm sprites are shown on top of
	/// base arms that stay enabled.
	/// </summary>
	public SpriteRenderer leftArmUpgrade1;
	public SpriteRenderer rightArmUpgrade1;
	public SpriteRenderer leftArmUpgrade2;
	public SpriteRenderer rightArmUpgrade2;
	public SpriteRenderer leftArmBikeBaron;
	public SpriteRenderer rightArmBikeBaron;
	public SpriteRenderer leftArmSteampunk;
	public SpriteRenderer rightArmSteampunk;
	
	/// <summary>
	/// Each leg has three parts, and every leg set below repeats this top, bottom and feet split
	/// for both sides.
	/// </summary>
	public SpriteRenderer leftLegTop;
	public SpriteRenderer leftLegBottom;
	public SpriteRenderer leftFeet;
	public SpriteRenderer rightLegTop;
	public SpriteRenderer rightLegBottom;
	public SpriteRenderer rightFeet;
	
	public SpriteRenderer leftLegTopUpgrade1;
	public SpriteRenderer leftLegBottomUpgrade1;
	public SpriteRenderer leftFeetUpgrade1;
	public SpriteRenderer rightLegTopUpgrade1;
	public SpriteRenderer rightLegBottomUpgrade1;
	public SpriteRenderer rightFeetUpgrade1;
	public SpriteRenderer leftLegTopBikeBaron;
	public SpriteRenderer leftLegBottomBikeBaron;
	public SpriteRenderer leftFeetBikeBaron;
	public SpriteRenderer rightLegTopBikeBaron;
	public SpriteRenderer rightLegBottomBikeBaron;
	public SpriteRenderer rightFeetBikeBaron;
	public SpriteRenderer leftLegTopSteampunk;
	public SpriteRenderer leftLegBottomSteampunk;
	public SpriteRenderer leftFeetSteampunk;
	public SpriteRenderer rightLegTopSteampunk;
	public SpriteRenderer rightLegBottomSteampunk;
	public SpriteRenderer rightFeetSteampunk;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	/// <summary>
	/// Sets the player character up so that the right upgrades are visible.
	/// </summary>
	public void Refresh()
	{
		// when the player starts the game (reset) do this first.
	
		// remove everything for now, and the only appear if the upgrade exists.
		headBase.enabled 				= true;
		// Every layer gets a fixed state here because the branches below only touch the layers
		// they use. A layer left out of this reset would keep whatever an earlier call gave it,
		// even after its upgrade was unequipped.
		headUpgradeChin.enabled 		= false;
		headUpgradeGoogles.enabled 		= false;
		headUpgradeEar.enabled 			= false;
		headSteampunk.enabled 	= false;
		headBikeBaron.enabled 	= false;
		
		bodyBase.enabled 				= true;
		bodyUpgrade1.enabled 			= false;
		bodyBikeBaron.enabled 			= false;
		bodySteampunk.enabled 			= false;
		bodyMagnet.enabled 				= false;
		
		leftArmBase.enabled 			= true;
		rightArmBase.enabled 			= true;
		leftArmUpgrade1.enabled 		= false;
		rightArmUpgrade1.enabled 		= false;
		leftArmUpgrade2.enabled 		= false;
		rightArmUpgrade2.enabled 		= false;
		leftArmBikeBaron.enabled 		= false;
		rightArmBikeBaron.enabled 		= false;
		leftArmSteampunk.enabled 		= false;
		rightArmSteampunk.enabled 		= false;
		
		leftLegTop.enabled 				= true;
		leftLegBottom.enabled 			= true;
		leftFeet.enabled 				= true;
		rightLegTop.enabled 			= true;
		rightLegBottom.enabled 			= true;
		rightFeet.enabled 				= true;
		
		leftLegTopUpgrade1.enabled 		= false;
		leftLegBottomUpgrade1.enabled 	= false;
		leftFeetUpgrade1.enabled 		= false;
		rightLegTopUpgrade1.enabled 	= false;
		rightLegBottomUpgrade1.enabled 	= false;
		rightFeetUpgrade1.enabled 		= false;
		
		leftLegTopBikeBaron.enabled 	= false;
		leftLegBottomBikeBaron.enabled 	= false;
		leftFeetBikeBaron.enabled 		= false;
		rightLegTopBikeBaron.enabled 	= false;
		rightLegBottomBikeBaron.enabled = false;
		rightFeetBikeBaron.enabled 		= false;
		
		leftLegTopSteampunk.enabled		 = false;
		leftLegBottomSteampunk.enabled	 = false;
		leftFeetSteampunk.enabled 		 = false;
		rightLegTopSteampunk.enabled 	 = false;
		rightLegBottomSteampunk.enabled	 = false;
		rightFeetSteampunk.enabled	 	 = false;

		
		// body head - hidden behind others
		if(isUpgradeEquipped(upgradeId.BikeBaronHead)) 
		{
			// Only the first matching head applies. The BikeBaron head leaves headBase on
			// underneath it, unlike the Steampunk and TrailPrediction heads, which hide it.
			headBikeBaron.enabled			= true;	
			headBase.enabled			= true;
		}
		else if(isUpgradeEquipped(upgradeId.SteampunkHead)) 
		{
			headSteampunk.enabled			= true;	 
			headBase.enabled			= false;
		}
		else if(isUpgradeEquipped(upgradeId.TrailPrediction)) 
		{
			// TrailPrediction replaces the base head with the chin, goggles and ear set.
			headBase.enabled 			= false;
			
			headUpgradeChin.enabled 	= true;
			headUpgradeGoogles.enabled 	= true;
			headUpgradeEar.enabled 		= true;
		}
		
		// this goes first so it will override other upgrades
		if(isUpgradeEquipped(upgradeId.BikeBaronBody)) 
		{
			// A full outfit swaps the body, both arms and all six leg parts at once. With both
			// outfits equipped only BikeBaron shows, and the separate upgrades in the last branch
			// are skipped.
			bodyBase.enabled 			= false;
			bodyBikeBaron.enabled 		= true;	
	
			leftArmBase.enabled 		= false;
			rightArmBase.enabled 		= false;
			
			leftArmBikeBaron.enabled 	= true;
			rightArmBikeBaron.enabled 	= true;
			
			leftLegTop.enabled 			= false;
			leftLegBottom.enabled 		= false;
			leftFeet.enabled 			= false;
			rightLegTop.enabled 		= false;
			rightLegBottom.enabled 		= false;
			rightFeet.enabled 			= false;
			
			
			leftLegTopBikeBaron.enabled 	= true;
			leftLegBottomBikeBaron.enabled 	= true;
			leftFeetBikeBaron.enabled 		= true;
			rightLegTopBikeBaron.enabled 	= true;
			rightLegBottomBikeBaron.enabled = true;
			rightFeetBikeBaron.enabled 		= true;
		}
		else if(isUpgradeEquipped(upgradeId.SteampunkBody)) 
		{
			// Same swap as the BikeBaron outfit, using the Steampunk set.
			bodyBase.enabled 			= false;
			bodySteampunk.enabled 		= true;	
	
			leftArmBase.enabled 		= false;
			rightArmBase.enabled 		= false;
			
			leftArmSteampunk.enabled 	= true;
			rightArmSteampunk.enabled 	= true;
			
			leftLegTop.enabled 			= false;
			leftLegBottom.enabled 		= false;
			leftFeet.enabled 			= false;
			rightLegTop.enabled 		= false;
			rightLegBottom.enabled 		= false;
			rightFeet.enabled 			= false;
			
			
			leftLegTopSteampunk.enabled 	= true;
			leftLegBottomSteampunk.enabled 	= true;
			leftFeetSteampunk.enabled 		= true;
			rightLegTopSteampunk.enabled 	= true;
			rightLegBottomSteampunk.enabled = true;
			rightFeetSteampunk.enabled 		= true;
		}
		else
		{
			// main items are visible
			
			if(isUpgradeEquipped(upgradeId.TripleJump))
			{
				// Without an outfit, each upgrade below is checked on its own, so several can show
				// together.
				bodyBase.enabled 			= false;
				bodyUpgrade1.enabled 		= true;
			}
			
			if(isUpgradeEquipped(upgradeId.PickupRange2x) || isUpgradeEquipped(upgradeId.PickupRange3x))
			{
				// Either range upgrade shows the same magnet layer.
				bodyMagnet.enabled 			= true;
			}

			if(isUpgradeEquipped(upgradeId.PickupsMultiplier3x)) 
			{
				// The 3x multiplier wins over 2x. Its arms replace the base arms, whereas the 2x
				// arms are added over base arms.
				leftArmBase.enabled 		= false;
				rightArmBase.enabled 		= false;
				leftArmUpgrade1.enabled 	= true;
				rightArmUpgrade1.enabled 	= true;
			}
			else if(isUpgradeEquipped(upgradeId.PickupsMultiplier2x))
			{
				leftArmBase.enabled 		= true;
				rightArmBase.enabled 		= true;
				leftArmUpgrade2.enabled 	= true;
				rightArmUpgrade2.enabled 	= true;
			}
			
			if(isUpgradeEquipped(upgradeId.FasterJump) || isUpgradeEquipped(upgradeId.EvenFasterJump) || isUpgradeEquipped(upgradeId.FastestJump))
			{
				// Any of the three jump upgrades gives the same legs. The base top parts stay
				// visible with the upgraded top parts, while the base bottoms and feet are hidden.
				leftLegTop.enabled = true;
				leftLegBottom.enabled 			= false;
				leftFeet.enabled 				= false;
				rightLegTop.enabled = true;
				rightLegBottom.enabled 			= false;
				rightFeet.enabled 				= false;
				
				leftLegTopUpgrade1.enabled 		= true;
				leftLegBottomUpgrade1.enabled 	= true;
				leftFeetUpgrade1.enabled 		= true;
				rightLegTopUpgrade1.enabled 	= true;
				rightLegBottomUpgrade1.enabled 	= true;
				rightFeetUpgrade1.enabled 		= true;
			}
		}
	}
	
	public bool isUpgradeEquipped(upgradeId _id)
	{
		// Scans every entry and matches on the stored Upgrade's id rather than on the dictionary
		// key, so the first entry with that id decides the result.
		foreach(KeyValuePair<upgradeId, GameState.Upgrade> dict in GameState.upgrades)
		{
			if(dict.Value.id == _id)
			{
				return dict.Value.equipped;
			}
		}
		
		// An id with no entry counts as not equipped, so its layers keep the base look.
		return false;
	}
	
}
