/*
 * Talks to the score server: static Write and DeleteUser fire a request through the scene's
 * ScoreReader and skip it when offline, and outside the gameplay scene Start fetches the
 * leaderboard text and passes it to the StatsMenu for rendering.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScoreReader : MonoBehaviour
{
    public static ScoreReader Current {
        get {
            return FindObjectOfType<ScoreReader>();
        }
    }

    private string userAgent = "Mozilla/5.0 (Windows NT 10.0; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/55.0.2883.87 Safari/537.36";
    Dictionary<string, string> headers = new Dictionary<string, string>();

    /// <summary>
    /// Both values are URL-escaped into the query; WriteData waits on the request but does not read
    /// its response.
    /// </summary>
    public static void Write(string username, string score)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
            return;
        Current.StartCoroutine(Current.WriteData("https://game-server.example/swampyfish/post.php?username=" + WWW.EscapeURL(username) + "&score="+WWW.EscapeURL(score)));
    }

    public static void DeleteUser(string username)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
            return;
        Current.StartCoroutine(Current.WriteData("https://game-server.example/swampyfish/deleteUser.php?username=" + WWW.EscapeURL(username)));
    }

    public void Start()
    {
        // The leaderboard is fetched only where no Game exists, keeping this request out of the
        // gameplay scene, where Write is used instead.
        if (FindObjectOfType<Game>() == null)
            if (Application.internetReachability != NetworkReachability.NotReachable)
                StartCoroutine(GetScore());
    }

    IEnumerator GetScore()
    {
        headers["User-Agent"] = userAgent;
        WWW w = new WWW("http://game-server.example/swampyfish/swampyfish.php", null, headers);
        yield return w;

        if (w.error != null)
            Debug.Log("Error .. " + w.error);
        else
        {
            // Needs a StatsMenu in the scene; the body format is parsed by RenderUsers.
            FindObjectOfType<StatsMenu>().RenderUsers(w.text);
        }
    }

    IEnumerator WriteData(string url)
    {
        headers["User-Agent"] = userAgent;
        WWW w = new WWW(url, null, headers);
        yield return w;
    }
}
