/// <summary>
/// Planet themes. Orange planets carry the green creatures and are never a sector theme.
/// </summary>
public enum PlanetType {
	Yellow,
	Metal,
	Lava,
	Ice,
	Orange
}
