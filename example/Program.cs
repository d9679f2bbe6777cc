/*
 * Drives the game from a console. Start gives Engine.scenes a builder for each of the six scene
 * names and loads "loading". Main runs one second of frames, then reads one command per input line
 * and prints the screen after each. Do turns a command into frames: one frame carrying a tap, a
 * direct call of a behaviour's public method, or sixty frames per second waited. The scene
 * builders use Make to place each new object under its parent at a local position, with Add, Label
 * and Image as shorthands, and Prefab to take template objects out of the hierarchy while keeping
 * them for copying.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

// The start: does the Unity Player's part. It builds the six scenes as their scene files would hold them, opens
// "loading", runs frames, takes the player's actions as typed commands and prints what the screen shows.
public static class Program
{
    public static void Main()
    {
        Start();
        // Sixty frames run before the first screen is printed, so the loading scene's Start and
        // first updates have already happened by then.
        Do("wait 1");
        System.Console.WriteLine(Screen());
        // The loop ends when ReadLine gives null at the end of input. Each command is echoed ahead
        // of its screen, so the output reads as a transcript.
        for (string line; (line = System.Console.ReadLine()) != null; )
        {
            System.Console.WriteLine("> " + line);
            Do(line);
            System.Console.WriteLine(Screen());
        }
    }

    public static void Start()
    {
        Engine.scenes["loading"] = () => Add<LoadingScene>("LoadingScene");
        Engine.scenes["auth"] = AuthScene;
        // The mixer knows nine snapshot names, "00" to "08". Any other name gives null from
        // FindSnapshot.
        Engine.scenes["mainMenu"] = () => Add<MainMenu>("MainMenu").mixer = new AudioMixer(Enumerable.Range(0, 9).Select(i => "0" + i).ToArray());
        Engine.scenes["main"] = MainScene;
        Engine.scenes["gameOver"] = GameOverScene;
        Engine.scenes["stats"] = StatsScene;
        // Load runs the builder at once, so the loading scene's objects exist before any frame.
        // Their Awake and Start come in the first frame.
        Engine.Load("loading");
    }

    // type TEXT (one frame), click METHOD (a button; 0.1 s), tap (one frame), wait SECONDS.
    public static void Do(string command)
    {
        // A split count of 2 keeps the rest of the line whole, so "type free name" gives the text
        // "free name".
        var words = command.Split(' ', 2);
        string arg = words.Length > 1 ? words[1] : "";
        float seconds = 0;
        // The text goes into the first active InputField, if there is one. On a screen without
        // one, the null-conditional skips the assignment.
        if (words[0] == "type")
            Object.FindObjectOfType<InputField>()?.text = arg;
        else if (words[0] == "click")
        {
            // Behaviours are searched in hierarchy order for the first one whose own class
            // declares a public instance method of that name (DeclaredOnly leaves out inherited
            // methods), and that method is called with no arguments.
            var button = Engine.Objects().SelectMany(g => g.components.OfType<MonoBehaviour>())
                .Select(b => (b, method: b.GetType().GetMethod(arg, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)))
                .FirstOrDefault(x => x.method != null);
            if (button.method == null)
                System.Console.WriteLine("No button " + arg);
            button.method?.Invoke(button.b, null);
            seconds = 0.1f;
        }
        else if (!(words[0] == "wait" && float.TryParse(arg, out seconds)) && words[0] != "tap")
        {
            // This line is reached by any other word, and also by "wait" without a parsable
            // number. It runs no frame.
            System.Console.WriteLine("Commands: type TEXT, click METHOD, tap, wait SECONDS");
            return;
        }
        // Only a tap command sets the tap on this first frame. The loop adds frames until seconds
        // × 60 in all. For example, wait 1 gives this frame plus i = 1..59, 60 frames in all; a
        // click's 0.1 s gives 0.1f × 60 = 6, so this frame plus five more.
        Engine.Frame(words[0] == "tap");
        for (int i = 1; i < seconds * 60; i++)
            Engine.Frame();
    }

    // The scene's name, then each active Text's text and each active sprite with its position.
    public static string Screen()
    {
        var lines = new List<string> { "[" + Engine.scene + "]" };
        foreach (var g in Engine.Objects())
        {
            // A Text wins over an InputField on the same object. Objects with neither add no text
            // line.
            string text = g.GetComponent<Text>()?.text ?? g.GetComponent<InputField>()?.text;
            var image = g.GetComponent<SpriteRenderer>();
            // The lazy pattern strips each rich-text tag on its own, so "<color=white>5</color>"
            // prints as 5.
            if (text != null)
                lines.Add(g.name + ": " + Regex.Replace(text, "<.*?>", ""));
            // The width is printed only where the renderer's size was set above zero, as for the
            // background.
            if (image != null)
                lines.Add(g.name + ": " + image.sprite?.name + " at (" + g.transform.position.x.ToString("0.0") + ", " + g.transform.position.y.ToString("0.0") + ")"
                    + (image.size.x > 0 ? " width " + image.size.x.ToString("0.0") : ""));
        }
        return string.Join("\n", lines);
    }

    static GameObject Make(string name, float x, float y, Transform parent, params System.Type[] components)
    {
        // The constructor places the object among the scene's roots. Setting parent then moves it
        // under parent, and the position is set afterwards as local, so x and y are relative to
        // the parent.
        var g = new GameObject(name, components);
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y);
        return g;
    }

    /// <summary>
    /// The object is made with just this one component, which is returned so its fields can be
    /// wired right away.
    /// </summary>
    static T Add<T>(string name, float x = 0, float y = 0, Transform parent = null) where T : Component
    {
        return Make(name, x, y, parent, typeof(T)).GetComponent<T>();
    }

    static Text Label(string name, string text, float y, Transform parent = null)
    {
        var label = Add<Text>(name, 0, y, parent);
        label.text = text;
        return label;
    }

    static SpriteRenderer Image(string name, string sprite, float x, float y, Transform parent = null)
    {
        var image = Add<SpriteRenderer>(name, x, y, parent);
        image.sprite = new Sprite { name = sprite };
        return image;
    }

    // A prefab is an asset: built like an object, then taken out of the scene.
    static GameObject Prefab(GameObject prefab)
    {
        // Destroy here only unlinks the object from its siblings. The returned object lives on
        // outside the hierarchy: it is neither updated, shown nor collided, but Instantiate can
        // still copy it.
        Object.Destroy(prefab);
        return prefab;
    }

    static GameObject Obstacle(string name, string tag, ObjType type)
    {
        // Each obstacle's sprite takes the obstacle's name. Its trigger box is the 1 × 1 default
        // size of Collider2D, and its speed is 30. The tag is what the tests' Hit looks up.
        var g = Make(name, 0, 0, null, typeof(IngameObject), typeof(Collider2D), typeof(SpriteRenderer));
        g.tag = tag;
        g.GetComponent<IngameObject>().objType = type;
        g.GetComponent<IngameObject>().speed = 30;
        g.GetComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        return Prefab(g);
    }

    static void AuthScene()
    {
        var menu = Add<AuthMenu>("AuthMenu");
        menu.input = Add<InputField>("input");
        menu.error = Label("error", "", -1);
    }

    static void MainScene()
    {
        var game = Add<Game>("Game");
        game.background = Image("background", "swamp", 0, 0);
        // The background starts 23.25 wide. A test expects this width to grow during a run.
        game.background.size = new Vector2(23.25f, 10);
        // The fish carries the collider but no sprite of its own. Its sprite and the cap are
        // children, so their positions follow the fish.
        var fish = Make("fish", 0, 0, null, typeof(Fish), typeof(Collider2D));
        game.fish = fish.transform;
        game.normalModeSprite = Image("fishSprite", "fish", 0, 0, fish.transform).sprite;
        game.rageModeSprite = new Sprite { name = "rage fish" };
        // The cap starts hidden. SpecialEvent's activate list, set below, holds this same object.
        var cap = Image("skin_christmasCap", "christmas cap", 0, 0.5f, fish.transform).gameObject;
        cap.SetActive(false);
        fish.GetComponent<Fish>().skin_christmasCap = cap;
        game.top = Make("top", 0, 4, null).transform;
        game.bottom = Make("bottom", 0, -4, null).transform;
        game.topBorder = Make("topBorder", 0, 5, null).transform;
        game.bottomBorder = Make("bottomBorder", 0, -5, null).transform;
        game.touchToStart = Label("touchToStart", "Touch to start", 0);
        // i - 10 for i = 1, 2, 3 puts the hearts at x -9, -8 and -7, all at y 4.5 and all hidden
        // at first.
        var hearts = new[] { 1, 2, 3 }.Select(i => Image("health" + i, "heart", i - 10, 4.5f).gameObject).ToArray();
        foreach (var heart in hearts)
            heart.SetActive(false);
        (game.health1, game.health2, game.health3) = (hearts[0], hearts[1], hearts[2]);
        (game.speed, game.fastSpeed, game.slowSpeed) = (6, 12, 3);
        // The score object carries both Text and Score, and its text starts at "0".
        Make("score", 9, 4.5f, null, typeof(Text), typeof(Score)).GetComponent<Text>().text = "0";
        var spawning = Add<ObjectsSpawning>("ObjectsSpawning");
        // The three spawn places sit at x 20, at the same heights (4, 0, -4) as top, middle and
        // bottom.
        spawning.upObjectPos = Make("upPlace", 20, 4, null).transform;
        spawning.middleObjectPos = Make("middlePlace", 20, 0, null).transform;
        spawning.downObjectPos = Make("downPlace", 20, -4, null).transform;
        spawning.upObjects = new[] { Obstacle("rock", "EndGameObject", ObjType.UP), Obstacle("hook", "ForceEndGameObject", ObjType.UP) };
        spawning.middleObjects = new[] { Obstacle("log", "EndGameObject", ObjType.MIDDLE), Obstacle("food", "Food", ObjType.MIDDLE) };
        spawning.downObjects = new[] { Obstacle("weed", "EndGameObject", ObjType.DOWN) };
        Add<ScoreReader>("ScoreReader");
        var specialEvent = Add<SpecialEvent>("SpecialEvent");
        specialEvent.eventName = "christmas";
        specialEvent.activate = new[] { cap };
    }

    static void GameOverScene()
    {
        var menu = Add<GameOverMenu>("GameOverMenu");
        // The three result labels stack at y 2, 1 and 0.
        menu.score = Label("score", "", 2);
        menu.rageBonus = Label("rageBonus", "", 1);
        menu.swimmed = Label("swimmed", "", 0);
    }

    static void StatsScene()
    {
        var menu = Add<StatsMenu>("StatsMenu");
        // The row is built in place, with three labels as its children, and then made a prefab.
        // Instantiate copies it with its labels, and the copy's fields point at the copy's own
        // labels.
        var row = Add<StatsPlayer>("player");
        row.number = Label("number", "", 0, row.transform);
        row.username = Label("username", "", 0, row.transform);
        row.score = Label("score", "", 0, row.transform);
        menu.playerObject = Prefab(row.gameObject);
        // Content is an empty root that the stats rows are read from by the tests.
        menu.content = Make("content", 0, 0, null).transform;
        Add<ScoreReader>("ScoreReader");
    }
}
