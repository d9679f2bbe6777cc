/*
 * Runs one round: the first click starts scoring and spawning, then each frame moves the fish
 * toward a top or bottom anchor that every click swaps. Static members find the scene's Game by
 * scene search, so Fish, Score and other scripts reach it without references. Quick bursts of
 * clicks, tracked by CountClicks and Timeout, switch on rage mode, which selects the fast speed
 * and sprite. Health gained from food absorbs hits; a hit at zero health saves the scores and
 * loads the game-over scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public enum GameSpeed
{
    Slow = 0,
    Normal = 1,
    Fast = 2
}

public class Game : MonoBehaviour
{
    /// <summary>
    /// Searches the scene on every access, so each use costs a lookup and gives null when no Game
    /// is loaded.
    /// </summary>
    public static Game Current { get { return FindObjectOfType<Game>(); } }
    public static GameSpeed GameSpeed { get { return Current.gameSpeed; } set { Current.gameSpeed = value; } }

    public GameSpeed gameSpeed = GameSpeed.Normal;
    public Transform fish;

    [Header("Movement")]
    public Transform top;
    public Transform bottom;
    public float lookSpeed = 0.5f;
    Transform target;
    [Header("Borders")]
    public Transform topBorder;
    public Transform bottomBorder;
    [Header("Misc")]
    public Text touchToStart;
    bool freezed = true;
    bool canCountClicks = true;
    public GameObject health1;
    public GameObject health2;
    public GameObject health3;
    [Header("Speed")]
    public float speed;
    public float fastSpeed;
    public float slowSpeed;
    public SpriteRenderer background;
    [Header("RageMode")]
    bool rageMode;
    public Sprite normalModeSprite;
    public Sprite rageModeSprite;
    bool facingTop;
    bool countingClicks;
    int mouseclicks;
    bool started;
    float angleVelocity;
    public int health;

    /// <summary>
    /// Setting true shows the rage banner and switches to fast speed and the rage sprite; setting
    /// false restores the normal sprite and speed, and clears the banner only if it still shows the
    /// rage text, so other messages survive.
    /// </summary>
    public bool RageMode
    {
        get
        {
            return rageMode;
        }
        set
        {
            rageMode = value;

            if (value)
            {
                touchToStart.text = "Rage Mode!";
                Game.GameSpeed = GameSpeed.Fast;
                fish.GetComponentInChildren<SpriteRenderer>().sprite = rageModeSprite;
            }
            else
            {
                fish.GetComponentInChildren<SpriteRenderer>().sprite = normalModeSprite;
                if (touchToStart.text == "Rage Mode!")
                    touchToStart.text = string.Empty;
                Game.GameSpeed = GameSpeed.Normal;
            }
        }
    }

    /// <summary>
    /// Every set also retargets the fish through ChangeDir: true aims at top, false at bottom.
    /// </summary>
    public bool FacingTop
    {
        get
        {
            return facingTop;
        }
        set
        {
            facingTop = value;
            ChangeDir(value);
        }
    }

    void Start()
    {
        StartCoroutine(TileBackground());
        target = top;
        // Health starts at zero, so the first hit ends the round unless food was eaten first.
        health = 0;
    }

    public void RenderHealth()
    {
        if(health == 3)
        {
            health1.SetActive(true);
            health2.SetActive(true);
            health3.SetActive(true);
        }
        if (health == 2)
        {
            health1.SetActive(true);
            health2.SetActive(true);
            health3.SetActive(false);
        }
        if (health == 1)
        {
            health1.SetActive(true);
            health2.SetActive(false);
            health3.SetActive(false);
        }
        if (health == 0)
        {
            health1.SetActive(false);
            health2.SetActive(false);
            health3.SetActive(false);
        }
    }

    /// <summary>
    /// Example: with health 2 a hit drops it to 1 and shows "Ouch!"; with health 0 the hit falls
    /// through to ForceGameOver.
    /// </summary>
    public static void GameOver()
    {
        if (Game.Current.health <= 3 && Game.Current.health > 0)
        {
            Game.Current.health -= 1;
            Current.RenderHealth();
            Current.StartCoroutine(Current.ShowText(2.0f, "Ouch!"));
            return;
        }

        ForceGameOver();
    }

    /// <summary>
    /// Stops scoring, stores this round's score and rage bonus, keeps TotalScore as the highest
    /// combined score seen, and posts the combined score with the saved name before switching
    /// scenes.
    /// </summary>
    public static void ForceGameOver()
    {
        Score.StopCounting();
        PlayerPrefs.SetInt("Score", Score.GetScore());
        PlayerPrefs.SetInt("RageScore", Score.GetRageModeScore());

        if (PlayerPrefs.HasKey("TotalScore"))
        {
            if (PlayerPrefs.GetInt("TotalScore") < Score.GetScore() + Score.GetRageModeScore())
                PlayerPrefs.SetInt("TotalScore", Score.GetScore() + Score.GetRageModeScore());
        }
        else
            PlayerPrefs.SetInt("TotalScore", Score.GetScore() + Score.GetRageModeScore());

        ScoreReader.Write(PlayerPrefs.GetString("Username"), (Score.GetScore() + Score.GetRageModeScore()).ToString());

        SceneManager.LoadScene("gameOver");
    }

    public static void EatFood()
    {
        // Health is capped at 3; food eaten at full health is still destroyed by Fish but adds
        // nothing.
        if (Game.Current.health < 3 && Game.Current.health >= 0)
        {
            Game.Current.health += 1;
            Current.RenderHealth();
            Current.StartCoroutine(Current.ShowText(2.0f, "HP++"));
        }
    }

    void Update()
    {
        // More than five counted clicks, e.g. six quick taps, locks rage mode on and holds the
        // fish level; otherwise the fish turns smoothly toward its target and rage mode is cleared
        // each frame.
        if (mouseclicks > 5)
        {
            RageMode = true;
            fish.rotation = Quaternion.Euler(0, 0, 0);
        }
        else
        {
            if(!freezed)
            {
                var dir = target.position - fish.position;
                float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
                fish.rotation = Quaternion.Euler(0, 0, Mathf.SmoothDampAngle(fish.rotation.eulerAngles.z, angle, ref angleVelocity, lookSpeed));
                RageMode = false;
            }
        }

        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            if (!started)
            {
                started = true;
                touchToStart.text = string.Empty;
                freezed = false;
                Score.StartCountScore();
                ObjectsSpawning.StartSpawning();
            }

            // Starting CountClicks runs it up to its first wait, which sets countingClicks, so the
            // click that opens a window is counted as well; the first click of the round also
            // flips direction, since freezed was just cleared.
            if (canCountClicks)
            {
                StartCoroutine(CountClicks());
                canCountClicks = false;
            }

            if (countingClicks)
                mouseclicks++;

            if (!freezed)
                FacingTop = !FacingTop;
        }

        if (!freezed)
        {
            float step = 2.0f;
            
            if (Game.GameSpeed == GameSpeed.Slow)
                step = slowSpeed * Time.deltaTime;
            
            if (Game.GameSpeed == GameSpeed.Normal)
                step = speed * Time.deltaTime;
           
            if (Game.GameSpeed == GameSpeed.Fast)
            {
                step = fastSpeed * Time.deltaTime;
                RageMode = true;
            }
            
            fish.position = Vector3.MoveTowards(fish.position, target.position, step);
        }
    }

    public IEnumerator ShowText(float seconds, string message)
    {
        touchToStart.text = message;
        yield return new WaitForSeconds(seconds);
        touchToStart.text = string.Empty;
    }

    IEnumerator CountGameSpeed(int time, GameSpeed speed)
    {
        Game.GameSpeed = speed;
        while (true)
        {
            if (time <= 0)
            {
                Game.GameSpeed = GameSpeed.Normal;
                break;
            }
            yield return new WaitForSeconds(1.0f);
            time--;
        }
    }

    /// <summary>
    /// Opens a click window: countingClicks stays true while clickTimer drops by 0.1 per short wait
    /// from 0.5, about five waits; at the end it starts Timeout and allows a new window.
    /// </summary>
    IEnumerator CountClicks()
    {
        float clickTimer = 0.5f;
        while (true)
        {
            if (clickTimer <= 0.0f)
            {
                StartCoroutine(Timeout());
                countingClicks = false;
                canCountClicks = true;
                break;
            }
            else
            {
                countingClicks = true;
                yield return new WaitForSeconds(0.01f);
                clickTimer -= 0.1f;
            }
        }
    }

    /// <summary>
    /// Snapshots the click count, waits about ten short ticks, and resets the count to zero if no
    /// click arrived meanwhile, so only a sustained burst reaches the rage threshold.
    /// </summary>
    IEnumerator Timeout()
    {
        int savedClicks = mouseclicks;
        float time = 1.0f;
        while(true)
        {
            yield return new WaitForSeconds(0.01f);
            time -= 0.1f;

            if(time <= 0.0f)
            {
                if(mouseclicks <= savedClicks)
                    mouseclicks = 0;
                break;
            }
        }
    }

    /// <summary>
    /// Grows the background sprite's width every 0.02s by 0.2, 0.4 or 0.05 depending on speed, and
    /// jumps back to 23.25 once it reaches 49.5; at normal speed that is about 132 steps, roughly
    /// 2.6s per cycle.
    /// </summary>
    IEnumerator TileBackground()
    {
        while(true)
        {
            yield return new WaitForSeconds(0.02f);
            if(Game.GameSpeed == GameSpeed.Normal)
                background.size = new Vector2(background.size.x + 0.2f, background.size.y);
            if (Game.GameSpeed == GameSpeed.Fast)
                background.size = new Vector2(background.size.x + 0.4f, background.size.y);
            if (Game.GameSpeed == GameSpeed.Slow)
                background.size = new Vector2(background.size.x + 0.05f, background.size.y);

            if (background.size.x >= 49.5f)
                background.size = new Vector2(23.25f, background.size.y);
        }
    }

    private void ChangeDir(bool value)
    {
        if (value)
            target = top;
        else
            target = bottom;
    }
}
