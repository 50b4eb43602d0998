// The host's part: builds scene "main" in code, as the editor's scene asset would hold it, then plays
// it from commands typed on standard input. Art and sound are blank placeholders.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds every object of scene "main" when SceneManager.LoadScene calls it, right after
/// Engine.Clear has emptied the previous scene. References are wired field by field, so each one
/// must point at an object built in this same call.
/// </summary>
public static class MainScene
{
    public static void Build()
    {
        // Camera.main finds the camera by this tag. With orthographicSize 10 and aspect 9/16,
        // Camera.ViewportToWorldPoint spans y −10 to 10 and x −5.625 to 5.625, since the half
        // width is 10 × 0.5625.
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        Camera view = camera.AddComponent<Camera>();
        view.orthographicSize = 10;
        view.aspect = 9f / 16f;
        camera.transform.position = new Vector3(0, 0, -10);

        // Prefabs sit under a hidden object, so that they take no part in play.
        GameObject prefabs = new GameObject("Prefabs");
        // Objects under this parent fail activeInHierarchy, so Engine neither updates them nor
        // checks their colliders; copies made by Instantiate have no parent and come out active.
        prefabs.SetActive(false);
        // Engine sizes each collider box by localScale, so the enemy's trigger is 2 by 2; z plays
        // no part in the 2D checks.
        GameObject enemy = Make("Enemy", prefabs, new Vector3(2, 2, 1), "Enemy");
        EnemyLogic enemyLogic = enemy.AddComponent<EnemyLogic>();
        enemyLogic.ScorePerDestroy = 500;
        enemyLogic.junkSprite = new Sprite();
        enemyLogic.DestroySound = new AudioClip();
        enemy.AddComponent<BoxCollider2D>().isTrigger = true;
        enemy.AddComponent<AudioSource>();
        // ScoreText must sit directly under a child named Canvas, because Transform.Find looks
        // only at direct children by name.
        Make("ScoreText", Make("Canvas", enemy)).AddComponent<Text>();
        GameObject enemySprite = Make("Sprite", enemy);
        enemySprite.AddComponent<Animator>();
        enemySprite.AddComponent<NewBehaviourScript>();
        // FindGameObjectsWithTag skips this inactive prefab, so only fired copies are found by the
        // Blast tag.
        GameObject blast = Make("Blast", prefabs, tag: "Blast");
        blast.AddComponent<SpriteRenderer>();
        blast.AddComponent<BoxCollider2D>().isTrigger = true;

        GameObject ui = Make("UI");
        Canvas canvas = ui.AddComponent<Canvas>();
        // Labels are looked up by name among the UI object's direct children, so these names must
        // stay as they are.
        Label(ui, "PowerUseGuide", "Space: blast").gameObject.SetActive(false);
        Label(ui, "HighScoreValue", "");
        Text totalScore = Label(ui, "TotalScore", "0");
        ui.SetActive(false);

        // The top edge is a trigger tagged Finish. The side walls are solid and have no
        // Rigidbody2D, so Engine's physics pushes bodies back out of them. None of the three gets
        // a position here.
        GameObject boundaryUp = Make("SceneBoundaryUp", scale: new Vector3(40, 1, 1), tag: "Finish");
        boundaryUp.AddComponent<BoxCollider2D>().isTrigger = true;
        GameObject boundaryLeft = Make("SceneBoundaryLeft", scale: new Vector3(1, 60, 1));
        boundaryLeft.AddComponent<BoxCollider2D>();
        GameObject boundaryRight = Make("SceneBoundaryRight", scale: new Vector3(1, 60, 1));
        boundaryRight.AddComponent<BoxCollider2D>();

        GameObject gameOverUI = Make("GameOverUI");
        gameOverUI.AddComponent<GameOverScreen>();
        GameObject gameStartUI = Make("GameStartUI");
        gameStartUI.AddComponent<Animator>();
        TitleScreenButtons buttons = gameStartUI.AddComponent<TitleScreenButtons>();
        buttons.GameMenuUI = Make("Menu", gameStartUI);
        buttons.GameOverUI = gameOverUI;

        GameObject bed = Make("Bed");
        Animator bedAnimator = bed.AddComponent<Animator>();
        // Triggering GameStarted queues FallingEnded 1 s later and TransitionOutEnded 2 s later,
        // which is 50 and 100 frames. Each is sent to every MonoBehaviour on Bed.
        bedAnimator.AddEvent("GameStarted", 1, "FallingEnded");
        bedAnimator.AddEvent("GameStarted", 2, "TransitionOutEnded");
        bed.AddComponent<BedAnimationEvents>();

        GameObject playerGO = Make("Player", tag: "Player");
        // The player starts hidden at (0.21, 10, 0), the point the tests expect it to be reset to
        // after a lost round.
        playerGO.SetActive(false);
        playerGO.transform.position = new Vector3(0.21f, 10, 0);
        // With drag 1, Engine divides the velocity by 1 + 1 × 0.02 = 1.02 every frame.
        playerGO.AddComponent<Rigidbody2D>().drag = 1;
        playerGO.AddComponent<BoxCollider2D>();
        playerGO.AddComponent<Animator>();
        playerGO.AddComponent<AudioSource>();
        playerGO.AddComponent<SpriteRenderer>();
        playerGO.AddComponent<movingDirection>();
        Player player = playerGO.AddComponent<Player>();
        player.Blast = blast;
        player.PowerBar = Make("PowerBar", playerGO);
        player.PowerBar.AddComponent<SpriteRenderer>();
        // Thirteen bar sprites, PowerBar0 to PowerBar12, one for each power level from 0 to 12.
        player.PowerBarSprites = Enumerable.Range(0, 13).Select(level => new Sprite { name = "PowerBar" + level }).ToArray();
        player.Trail1 = Make("Trail1", playerGO);
        player.Trail2 = Make("Trail2", playerGO);
        player.Trail3 = Make("Trail3", playerGO);
        foreach (GameObject trail in new[] { player.Trail1, player.Trail2, player.Trail3 }) trail.AddComponent<TrailRenderer>();
        player.PowerLvl0Color = new Color(1, 1, 1);
        player.PowerLvl1Color = new Color(0, 1, 0);
        player.PowerLvl2Color = new Color(0, 0, 1);
        player.PowerLvl3Color = new Color(1, 0, 0);
        player.DefaultSprite = new Sprite();
        player.PowerSprite = new Sprite();
        player.PillowSound = new AudioClip();
        player.AlarmSound = new AudioClip();

        Make("Spawner").AddComponent<Spawner>().Enemy = enemy;

        GameObject managerGO = Make("GameManager");
        managerGO.AddComponent<AudioSource>();
        GameManager manager = managerGO.AddComponent<GameManager>();
        manager.UI = canvas;
        manager.SceneBoundaryUp = boundaryUp;
        manager.SceneBoundaryLeft = boundaryLeft;
        manager.SceneBoundaryRight = boundaryRight;
        manager.GameStartUI = gameStartUI;
        manager.GameOverUI = gameOverUI;
        manager.PlayerGO = playerGO;
        manager.AlarmSound = new AudioClip();
        manager.BedAnimationsGO = bed;
        manager.TotalScoreText = totalScore;
    }

    /// <summary>
    /// Position is left at the origin. Scale defaults to 1 by 1 by 1 because it also serves as the
    /// collider size.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, Vector3? scale = null, string tag = "Untagged")
    {
        GameObject o = new GameObject(name) { tag = tag };
        o.transform.parent = parent == null ? null : parent.transform;
        o.transform.localScale = scale ?? new Vector3(1, 1, 1);
        return o;
    }

    static Text Label(GameObject parent, string name, string text)
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }
}

public static class Program
{
    public static void Main()
    {
        // Reads one command per line until input ends or Application.Quit has been called.
        SceneManager.AddScene("main", MainScene.Build);
        SceneManager.LoadScene("main");
        string line;
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            // Empty entries are dropped, so extra spaces don't matter. Numbers are parsed with the
            // invariant culture, so "0.5" is read the same under any locale. A line that matches
            // no command prints the usage; a blank line is ignored.
            string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A pressed key counts as down only in the next stepped frame, so it takes effect
            // during the following run.
            if (word.Length == 2 && word[0] == "press") Input.Press(word[1]);
            else if (word.Length == 3 && word[0] == "axis" && float.TryParse(word[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float value)) Input.SetAxis(word[1], value);
            else if (word.Length == 2 && word[0] == "run" && float.TryParse(word[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) Run(seconds);
            else if (word.Length == 2 && word[0] == "click") Click(word[1]);
            else if (word.Length > 0) Console.WriteLine("commands: press KEY | axis NAME VALUE | run SECONDS | click HANDLER");
        }
    }

    // Plays that long, then prints the time, the player's position when shown, and each shown Text.
    static void Run(float seconds)
    {
        // Steps whole 0.02 s frames, with the count rounded; for example, run 1.1 gives 55 frames.
        Engine.Run(seconds);
        Console.WriteLine("time " + Time.time.ToString("F2", CultureInfo.InvariantCulture));
        // Only objects active in the hierarchy are found, so a hidden player prints nothing, and
        // Texts under the hidden UI are skipped too.
        Player player = Object.FindObjectOfType<Player>();
        if (player != null) Console.WriteLine("player " + player.transform.position);
        foreach (Text text in Object.FindObjectsOfType<Text>()) Console.WriteLine(text.gameObject.name + ": " + text.text);
    }

    // Calls the button handler on the shown object that holds it, as its button would.
    public static void Click(string handler)
    {
        // Only components on active objects are searched. The method must be public, parameterless
        // and declared on the component's own class; the first match in scene order is called and
        // the search stops.
        foreach (MonoBehaviour holder in Object.FindObjectsOfType<MonoBehaviour>())
        {
            MethodInfo method = holder.GetType().GetMethod(handler, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, Type.EmptyTypes);
            if (method == null) continue;
            method.Invoke(holder, null);
            return;
        }
        Console.WriteLine("no shown button calls " + handler);
    }
}
