/// <summary>
/// Whether the game is still being played, won or lost.
/// </summary>
public enum GameState
{
    Ongoing,
    Won,
    Lost
}
