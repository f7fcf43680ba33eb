/// <summary>
/// Creature kinds, one per planet type that carries creatures.
/// </summary>
public enum CreatureType {
	Normal,
	Green,
	Metal,
	Lava,
	Ice
}
