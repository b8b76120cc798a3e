/*
 * Stores the game state. When the state is set to Won or Lost, it stops the music, plays the
 * matching named sound effect through AudioController.Instance and shows the end panel. Any other
 * state is only stored.
 */
using UnityEngine;

public class GameStateHandler : MonoBehaviour
{
    /// <summary>
    /// The game's current state.
    /// </summary>
    public GameState GameState
    {
        get
        {
            return gameState;
        }
        private set
        {
            gameState = value;
        }
    }
    [SerializeField] private GameState gameState;

    [SerializeField] private ShowEndPanels showEndPanels;

    /// <summary>
    /// Sets the current game state.
    /// </summary>
    public void SetGameState(GameState state)
    {
        gameState = state;

        switch(gameState)
        {
            case GameState.Won:
                Debug.Log("You won!");
                // This needs an AudioController in the scene. The names "Win" and "Lose" must be
                // keys in its registry entries, or no sound plays.
                AudioController.Instance.PauseBGM();
                AudioController.Instance.PlaySoundEffect("Win");
                showEndPanels.Win();
                break;
            case GameState.Lost:
                Debug.Log("You lost!");
                AudioController.Instance.PauseBGM();
                AudioController.Instance.PlaySoundEffect("Lose");
                showEndPanels.Lose();
                break;
        }
    }
}
