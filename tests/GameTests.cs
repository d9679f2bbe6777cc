/*
 * Xunit tests that play the game through Program.Start, Program.Do and Engine.Frame, then check
 * the scene, the shown texts, PlayerPrefs and the GameServer program's answers. Open gives each
 * test a fresh temporary PlayerPrefs file and sets the offline flag and the server address through
 * environment variables before loading. Begin adds six frames, and StartRun goes on from the main
 * menu into a run with one tap. Hit copies a prefab onto the fish and runs one frame so the
 * trigger fires. The online tests start GameServer on a free loopback port and read its state back
 * with plain GET requests.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    // A new PlayerPrefs file, offline unless a server is named, then the start opens "loading".
    static void Open(string server = null, string username = null, string specialEvent = null)
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.GetTempFileName());
        // Setting a variable to null deletes it. So UNITY_OFFLINE is "1" only without a server,
        // and GAME_SERVER is absent then.
        Environment.SetEnvironmentVariable("UNITY_OFFLINE", server == null ? "1" : null);
        Environment.SetEnvironmentVariable("GAME_SERVER", server);
        // These prefs are written after the new file path is set, so they land in this test's own
        // file.
        if (username != null)
            PlayerPrefs.SetString("Username", username);
        if (specialEvent != null)
            PlayerPrefs.SetString("SpecialEvent", specialEvent);
        Program.Start();
    }

    static void Begin(string server = null, string username = null, string specialEvent = null)
    {
        Open(server, username, specialEvent);
        Program.Do("wait 0.1");
    }

    // The server stand-in on a free loopback port; with a null event, nothing listens there.
    static string Server(string specialEvent = "")
    {
        // Binding port 0 makes the system choose a free port. Stopping the listener frees that
        // port for Serve to claim.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        if (specialEvent != null)
            GameServer.Program.Serve(port, specialEvent);
        return "http://127.0.0.1:" + port;
    }

    static string Ask(string server, string request)
    {
        // .Result blocks until the reply has arrived.
        return new HttpClient().GetStringAsync(server + "/swampyfish/" + request).Result;
    }

    static string Shown(string name)
    {
        // First throws if no active object has this name, so the label must be active when it is
        // read.
        return Engine.Objects().First(g => g.name == name).GetComponent<Text>().text;
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Frame();
    }

    // From the main menu into a run, with the first tap.
    static Game StartRun(string server = null)
    {
        Begin(server, "swimmer");
        Program.Do("click StartGame");
        Program.Do("tap");
        return UnityEngine.Object.FindObjectOfType<Game>();
    }

    // A copy of the scene's prefab with that tag, put on the fish for one frame.
    static GameObject Hit(string tag)
    {
        var spawning = UnityEngine.Object.FindObjectOfType<ObjectsSpawning>();
        // Only the up and middle prefabs are searched. In MainScene these hold Food, EndGameObject
        // (rock first) and ForceEndGameObject.
        var prefab = spawning.upObjects.Concat(spawning.middleObjects).First(o => o.tag == tag);
        // With no parent, the copy joins the roots and is active. At the fish's position the two 1
        // × 1 boxes overlap, since the distance 0 is below the half-sizes' sum of 1, so the next
        // frame sends OnTriggerEnter2D.
        var hit = UnityEngine.Object.Instantiate(prefab);
        hit.transform.position = UnityEngine.Object.FindObjectOfType<Game>().fish.position;
        Engine.Frame();
        return hit;
    }

    [Fact]
    public void LoadingGoesToAuthOrToTheMainMenuOffline()
    {
        // With a stored name and no network, the main menu is expected within six frames. Without
        // a name, auth is expected after one frame, and no SpecialEvent is stored offline.
        Begin(username: "swimmer");
        Assert.Equal("mainMenu", Engine.scene);
        Open();
        Engine.Frame();
        Assert.Equal("auth", Engine.scene);
        Assert.False(PlayerPrefs.HasKey("SpecialEvent"));
    }

    [Fact]
    public void SignUpRefusesBadNamesAndOfflineGoesToMain()
    {
        Open();
        Engine.Frame();
        var menu = UnityEngine.Object.FindObjectOfType<AuthMenu>();
        // Play is called directly with no frame in between, and only the end of each error text is
        // compared.
        foreach (var (name, error) in new[] { ("", "empty!"), (" ", "be space!"), ("ab  cd", "two spaces!"), ("abc", "4 characters long!") })
        {
            menu.input.text = name;
            menu.Play();
            Assert.EndsWith(error, menu.error.text);
        }
        Engine.Frame();
        Assert.Equal("main", Engine.scene);
    }

    [Fact]
    public void MainMenuPlaysSnapshotsAndOpensScenes()
    {
        // Console output is captured. Four parts after the split mean three snapshot lines in the
        // 9.1 s played.
        var output = new StringWriter();
        Console.SetOut(output);
        Begin(username: "swimmer");
        Program.Do("wait 9");
        Assert.Equal(4, output.ToString().Split("Music: snapshot 0").Length);
        Program.Do("click ShowScore");
        Assert.Equal("stats", Engine.scene);
        Program.Do("click OpenMenu");
        Program.Do("click StartGame");
        Assert.Equal("main", Engine.scene);
    }

    [Fact]
    public void ARunScoresAndObjectsComeFromTheRight()
    {
        Begin(username: "swimmer");
        Program.Do("click StartGame");
        Assert.Equal("Touch to start", Shown("touchToStart"));
        Program.Do("tap");
        var game = UnityEngine.Object.FindObjectOfType<Game>();
        Assert.Equal("", Shown("touchToStart"));
        Frames(20);
        // Twenty frames after the tap, the fish is expected to have turned between 20 and 90
        // degrees about z.
        Assert.InRange(game.fish.rotation.eulerAngles.z, 20, 90);
        // Up to 600 frames (10 s) are allowed for the first IngameObject to appear.
        for (int i = 0; i < 600 && UnityEngine.Object.FindObjectOfType<IngameObject>() == null; i++)
            Engine.Frame();
        var spawned = UnityEngine.Object.FindObjectOfType<IngameObject>();
        Frames(10);
        Assert.True(spawned.transform.position.x < 20);
        Assert.True(game.fish.position.y > 0);
        Assert.True(int.Parse(Shown("score")) > 0);
        Assert.True(game.background.size.x > 23.25f);
        Assert.False(game.fish.GetComponent<Fish>().skin_christmasCap.activeSelf);
        // At x -49.5, the object is expected to leave the hierarchy within two frames.
        spawned.transform.position = new Vector3(-49.5f, 0);
        Frames(2);
        Assert.DoesNotContain(spawned.gameObject, Engine.Objects());
        // The score is set to 499 on the running Score, and six frames later 500 is expected on
        // touchToStart.
        Score.Current.score = 499;
        Frames(6);
        Assert.Equal("500", Shown("touchToStart"));
    }

    [Fact]
    public void RapidTapsStartRageModeUntilTheyStop()
    {
        var game = StartRun();
        // Six taps land on six frames in a row. After 20 frames without a tap, the normal sprite
        // and speed are expected back.
        for (int i = 0; i < 6; i++)
            Program.Do("tap");
        Assert.Equal("Rage Mode!", Shown("touchToStart"));
        Assert.Equal("rage fish", game.fish.GetComponentInChildren<SpriteRenderer>().sprite.name);
        Assert.Equal(GameSpeed.Fast, Game.GameSpeed);
        Frames(20);
        Assert.True(Score.GetRageModeScore() > 0);
        Assert.Equal("fish", game.fish.GetComponentInChildren<SpriteRenderer>().sprite.name);
        Assert.Equal(GameSpeed.Normal, Game.GameSpeed);
    }

    [Fact]
    public void FoodGivesHealthAndObstaclesTakeItThenEndTheRun()
    {
        var game = StartRun();
        var food = Hit("Food");
        // A tuple assertion compares health, the message and two hearts at once. One Food gives
        // health 1 with only the first heart shown.
        Assert.Equal((1, "HP++", true, false), (game.health, Shown("touchToStart"), game.health1.activeSelf, game.health2.activeSelf));
        Assert.DoesNotContain(food, Engine.Objects());
        // After four Food in all, health is expected to be 3, not 4.
        for (int i = 0; i < 3; i++)
            Hit("Food");
        Assert.Equal((3, true), (game.health, game.health3.activeSelf));
        // Three obstacles take health from 3 down to 0. The fourth hit is expected to end the run.
        for (int i = 0; i < 3; i++)
            Hit("EndGameObject");
        Assert.Equal((0, "Ouch!", false), (game.health, Shown("touchToStart"), game.health1.activeSelf));
        Hit("EndGameObject");
        Assert.Equal("gameOver", Engine.scene);
    }

    [Fact]
    public void ForceEndSavesTheScoresAndGameOverShowsThem()
    {
        StartRun();
        Hit("Food");
        Frames(20);
        // Counting stops, so the score read here is the one expected to be saved. TotalScore is
        // preset to 100000 and is expected unchanged, since this run is offline.
        Score.StopCounting();
        int score = Score.GetScore();
        Frames(6);
        PlayerPrefs.SetInt("TotalScore", 100000);
        Hit("ForceEndGameObject");
        Assert.Equal("gameOver", Engine.scene);
        Assert.Equal((score, 0, 100000), (PlayerPrefs.GetInt("Score"), PlayerPrefs.GetInt("RageScore"), PlayerPrefs.GetInt("TotalScore")));
        Engine.Frame();
        // One frame into gameOver the labels are filled. With no rage time, the total equals the
        // distance swum.
        Assert.Equal(("Total Score: " + score, "Rage Bonus: 0", "Swimmed: " + score), (Shown("score"), Shown("rageBonus"), Shown("swimmed")));
        Program.Do("click RestartGame");
        Assert.Equal("main", Engine.scene);
    }

    [Fact]
    public void ResetStatsOfflineClearsTheUser()
    {
        Begin(username: "swimmer");
        // A stored Score of 7 is expected to be 0 after the reset, along with an empty Username
        // and the auth scene.
        PlayerPrefs.SetInt("Score", 7);
        Program.Do("click ShowScore");
        UnityEngine.Object.FindObjectOfType<StatsMenu>().ResetStats();
        Engine.Frame();
        Assert.Equal(("auth", "", 0), (Engine.scene, PlayerPrefs.GetString("Username"), PlayerPrefs.GetInt("Score")));
    }

    [Fact]
    public void TheStoredEventSwitchesTheCapOn()
    {
        Begin(username: "swimmer", specialEvent: "christmas");
        Program.Do("click StartGame");
        Assert.True(UnityEngine.Object.FindObjectOfType<Fish>().skin_christmasCap.activeSelf);
    }

    [Fact]
    public void Online_TheServersEventIsStoredLowerCased()
    {
        // The server answers "Christmas", and "christmas" is expected in PlayerPrefs. Server(null)
        // gives an address where nothing listens, and then an empty event is expected.
        Begin(Server("Christmas"));
        Assert.Equal(("auth", "christmas"), (Engine.scene, PlayerPrefs.GetString("SpecialEvent")));
        Program.Do("type swimmer");
        Program.Do("click Play");
        Assert.True(UnityEngine.Object.FindObjectOfType<Fish>().skin_christmasCap.activeSelf);
        Begin(Server(null));
        Assert.Equal(("auth", ""), (Engine.scene, PlayerPrefs.GetString("SpecialEvent")));
    }

    [Fact]
    public void Online_AFreeNameIsStoredAndATakenOneRefused()
    {
        string server = Server();
        // Posting a score makes the server know "taken", so userExist answers True for it.
        Ask(server, "post.php?username=taken&score=5");
        Begin(server);
        Program.Do("type taken");
        Program.Do("click Play");
        Assert.Equal("Username already taken!", Shown("error"));
        Program.Do("type free name");
        Program.Do("click Play");
        Assert.Equal(("main", "free name"), (Engine.scene, PlayerPrefs.GetString("Username")));
    }

    [Fact]
    public void Online_TheTotalIsPostedListedAndDeleted()
    {
        string server = Server();
        // "best" with 100000 ranks above swimmer, and the listing is expected in descending score
        // order as "name:score," pairs. The stats rows are expected to start with a "Your Last"
        // row holding the stored total, followed by ranked rows 1 and 2.
        Ask(server, "post.php?username=best&score=100000");
        StartRun(server);
        Frames(30);
        Hit("ForceEndGameObject");
        int total = PlayerPrefs.GetInt("TotalScore");
        Assert.Equal("best:100000,swimmer:" + total + ",", Ask(server, "swampyfish.php"));
        Program.Do("click OpenStats");
        var rows = UnityEngine.Object.FindObjectOfType<StatsMenu>().content.children.Select(t => t.GetComponent<StatsPlayer>());
        Assert.Equal(new[] { "|<color=white>Your Last:</color>|<color=white>" + total + "</color>", "1|best|100000", "2|swimmer|" + total },
            rows.Select(r => r.number.text + "|" + r.username.text + "|" + r.score.text));
        // ResetStats is expected to delete swimmer on the server, leaving only best, and to return
        // to auth.
        Program.Do("click ResetStats");
        Assert.Equal(("best:100000,", "auth"), (Ask(server, "swampyfish.php"), Engine.scene));
    }
}
