/*
 * Entry scene that, when online, fetches the current special-event name and stores it lowercased
 * under "SpecialEvent" for the SpecialEvent scripts, then routes to the main menu or, with no
 * saved name, to the name screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScene : MonoBehaviour
{
    private string userAgent = "Mozilla/5.0 (Windows NT 10.0; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/55.0.2883.87 Safari/537.36";
    Dictionary<string, string> headers = new Dictionary<string, string>();

    public void Awake()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
            StartCoroutine(GetEvent());
        else
            Continue();
    }

    IEnumerator GetEvent()
    {
        headers["User-Agent"] = userAgent;
        WWW w = new WWW("https://game-server.example/swampyfish/eventSpecials.php", null, headers);
        yield return w;

        // A failed request or an empty body stores an empty event name, so no event name from an
        // earlier run stays active.
        if (w.error != null)
        {
            Debug.Log("Error .. " + w.error);
            PlayerPrefs.SetString("SpecialEvent", string.Empty);
            Continue();
        }
        else
        {
            if (w.text == string.Empty)
                PlayerPrefs.SetString("SpecialEvent", string.Empty);
            else
                PlayerPrefs.SetString("SpecialEvent", w.text.ToLower());

            Debug.Log(w.text);
            Continue();
        }
    }

    public void Continue()
    {
        Debug.Log("SUCCESS");

        if (Application.internetReachability == NetworkReachability.NotReachable)
            SceneManager.LoadScene("mainMenu");

        // A saved but empty name, as ResetStats leaves it, counts as no name.
        if (PlayerPrefs.HasKey("Username"))
        {
            if (PlayerPrefs.GetString("Username") != string.Empty)
                SceneManager.LoadScene("mainMenu");
            else
                SceneManager.LoadScene("auth");
        }
        else
        {
            SceneManager.LoadScene("auth");
        }
    }
}
