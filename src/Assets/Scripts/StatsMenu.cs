/*
 * Builds the stats list: a first row with the local TotalScore, then one numbered row per
 * leaderboard entry, each instantiated from the row prefab under content. ResetStats deletes the
 * name on the server and clears the local name and scores.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[System.Serializable]
public class Player
{
    public string username;
    public string score;
}

public class StatsMenu : MonoBehaviour
{
    public List<Player> players = new List<Player>();

    public GameObject playerObject;
    public Transform content;

    public void RenderUsers(string users)
    {
        players.Add(new Player { username = "<color=white>Your Last:</color>", score = "<color=white>" + PlayerPrefs.GetInt("TotalScore") + "</color>" });
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            List<string> list = users.Split(',').ToList();
            // Drops the last split piece, which for a body ending in a comma is empty:
            // "amy:10,bob:5," gives "amy:10", "bob:5" and "", and the empty piece is removed.
            list.RemoveAt(list.Count - 1);
            foreach (var x in list)
            {
                string[] user = x.Split(':');
                Debug.Log(x);
                // Spaces are stripped from names; each entry needs a colon, or user[1] is out of
                // range.
                players.Add(new Player { username = user[0].Replace(" ", string.Empty), score = user[1] });
            }
        }

        for (int i = 0; i < players.Count; i++)
        {
            GameObject playerGO = Instantiate(playerObject, content);
            playerGO.GetComponent<StatsPlayer>().username.text = players[i].username;
            // Row 0 is the local score and gets no number, so leaderboard ranks start at 1.
            if(i != 0)
                playerGO.GetComponent<StatsPlayer>().number.text = i.ToString();
            else
                playerGO.GetComponent<StatsPlayer>().number.text = string.Empty;
            playerGO.GetComponent<StatsPlayer>().score.text = players[i].score;
        }
    }

    public void OpenMenu()
    {
        SceneManager.LoadScene("mainMenu");
    }

    public void ResetStats()
    {
        ScoreReader.DeleteUser(PlayerPrefs.GetString("Username"));

        PlayerPrefs.SetString("Username", string.Empty);
        PlayerPrefs.SetInt("Score", 0);
        PlayerPrefs.SetInt("RageScore", 0);
        SceneManager.LoadScene("auth");
    }
}
