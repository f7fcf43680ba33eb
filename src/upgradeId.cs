/// <summary>
/// Shop upgrades, in the order the shop lists them.
/// </summary>
public enum upgradeId {
	FasterJump,
	EvenFasterJump,
	FastestJump,
	PickupRange2x,
	PickupRange3x,
	PickupsMultiplier2x,
	PickupsMultiplier3x,
	TripleJump,
	TrailPrediction,
	BikeBaronHead,
	BikeBaronBody,
	SteampunkHead,
	SteampunkBody
}
