/// <summary>
/// Menu covers the intro end, the main menu and its screens; Game is a run.
/// </summary>
public enum gameState {
	Menu,
	Game
}
