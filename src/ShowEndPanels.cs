using UnityEngine;

/// <summary>
/// Shows the panel that ends the game.
/// </summary>
public class ShowEndPanels : MonoBehaviour
{
    [SerializeField] private GameObject winPanel;
    [SerializeField] private GameObject losePanel;

    /// <summary>
    /// Shows the win panel.
    /// </summary>
    public void Win()
    {
        winPanel.SetActive(true);
    }

    /// <summary>
    /// Shows the lose panel.
    /// </summary>
    public void Lose()
    {
        losePanel.SetActive(true);
    }
}
