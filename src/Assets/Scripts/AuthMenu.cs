/*
 * Gates play behind a player name: Start skips this scene when offline or when a non-empty name is
 * already saved, and Play validates the typed name before Check asks the server whether it exists.
 * A name the server reports as free is saved under the "Username" preference, which later scenes
 * read for routing and score posting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class AuthMenu : MonoBehaviour
{
    public InputField input;
    public Text error;
    private string userAgent = "Mozilla/5.0 (Windows NT 10.0; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/55.0.2883.87 Safari/537.36";
    Dictionary<string, string> headers = new Dictionary<string, string>();

    private void Start()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
                SceneManager.LoadScene("main");
        if (PlayerPrefs.HasKey("Username"))
            if (PlayerPrefs.GetString("Username") != string.Empty)
                SceneManager.LoadScene("mainMenu");
    }

    /// <summary>
    /// Sends the URL-escaped name as a query and waits on the response; the body must parse as a
    /// boolean, where false means the name is free and true shows the taken message. Request errors
    /// are only logged, leaving the screen as it was.
    /// </summary>
    IEnumerator Check(string username)
    {
        headers["User-Agent"] = userAgent;
        WWW w = new WWW("https://game-server.example/swampyfish/userExist.php?username=" + WWW.EscapeURL(username), null, headers);
        yield return w;

        if (w.error != null)
            Debug.Log("Error .. " + w.error);
        else
        {
            if (!System.Convert.ToBoolean(w.text))
            {
                PlayerPrefs.SetString("Username", username);
                SceneManager.LoadScene("main");
            }
            else
                error.text = "Username already taken!";
        }
    }

    public void Play()
    {
        if (input.text != string.Empty)
        {
            if (input.text != " ")
            {
                if (!input.text.Contains("  "))
                {
                    // The earlier checks let a name like "ab c" through (four characters, single
                    // spaces), while "   " fails on the double space.
                    if (input.text.Length >= 4)
                        StartCoroutine(Check(input.text));
                    else
                        error.text = "Username must be at least 4 characters long!";
                }
                else
                    error.text = "Username cannot contain two spaces!";
            }
            else
                error.text = "Username cannot be space!";
        }
        else
            error.text = "Username cannot be empty!";

    }
}
