/*
 * Counts the survival score on a Text component while a round runs, ticking faster at higher game
 * speeds, and adds a rage bonus point on each tick spent in rage mode. Game starts it on the first
 * click and stops it at game over through the static helpers, which find the Score object by scene
 * search.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour
{
    public static Score Current { get { return FindObjectOfType<Score>(); } }

    private Text text;

    public int score;
    public int rageModeTimeBonus;
    IEnumerator counting;

    private void Start()
    {
        text = GetComponent<Text>();
    }

    public static void StartCountScore()
    {
        // The coroutine is kept so StopCounting can stop it, so StopCounting needs this to have
        // run first.
        Current.StartCoroutine(Current.counting = Current.CountScore());
    }

    IEnumerator CountScore()
    {
        while(true)
        {
            // One tick waits 0.07s at normal, 0.04s at fast and 0.08s at slow speed.
            if (Game.GameSpeed == GameSpeed.Normal)
                yield return new WaitForSeconds(0.07f);
            if (Game.GameSpeed == GameSpeed.Fast)
                yield return new WaitForSeconds(0.04f);
            if (Game.GameSpeed == GameSpeed.Slow)
                yield return new WaitForSeconds(0.08f);

            score++;
            text.text = (score + rageModeTimeBonus).ToString();

            // The shown total uses the bonus from before this tick's increment.
            if (Game.Current.RageMode)
                rageModeTimeBonus++;

            if (score == 500)
                Game.Current.StartCoroutine(Game.Current.ShowText(2.0f, "500"));
            if(score == 1000)
                Game.Current.StartCoroutine(Game.Current.ShowText(2.0f, "1 000"));
            if (score == 5000)
                Game.Current.StartCoroutine(Game.Current.ShowText(2.0f, "5 000"));
            if (score == 10000)
                Game.Current.StartCoroutine(Game.Current.ShowText(2.0f, "10 000"));
        }
    }

    public static void StopCounting()
    {
        Current.StopCoroutine(Current.counting);
    }

    public static int GetScore() { return Current.score; }
    public static int GetRageModeScore() { return Current.rageModeTimeBonus; }
}
