/*
 * Fills the game-over labels from the saved Score and RageScore preferences, showing the total,
 * bonus and swim score when both exist, and offers buttons to restart, open the menu or open
 * stats.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOverMenu : MonoBehaviour
{
    public Text score;
    public Text rageBonus;
    public Text swimmed;

    void Start()
    {
        if (PlayerPrefs.HasKey("Score"))
        {
            score.text = "Score: " + PlayerPrefs.GetInt("Score");
            if (PlayerPrefs.HasKey("RageScore"))
            {
                // Replaces the plain score line with the sum of both keys.
                score.text = "Total Score: " + (PlayerPrefs.GetInt("RageScore") + PlayerPrefs.GetInt("Score"));
                rageBonus.text = "Rage Bonus: " + PlayerPrefs.GetInt("RageScore");
                swimmed.text = "Swimmed: " + PlayerPrefs.GetInt("Score");
            }
        }
    }

    public void RestartGame()
    {
        SceneManager.LoadScene("main");
    }

    public void OpenMenu()
    {
        SceneManager.LoadScene("mainMenu");
    }

    public void OpenStats()
    {
        SceneManager.LoadScene("stats");
    }
}
