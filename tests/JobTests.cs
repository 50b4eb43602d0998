/*
 * Plays scene "main" frame by frame, asserting on object state after a counted number of 0.02 s
 * steps. xUnit makes a new instance for each test, so the constructor deletes the saved prefs
 * file, zeroes both axes, reloads the scene and steps once, which gives every active behaviour its
 * Start. StartRound, Quiet, Place and Fire set up a round, an empty field, enemy copies and a
 * blast at a chosen power; UIText and ScoreText read labels by child name. Engine, Input and
 * Application keep static, shared state, so the assembly attribute turns off parallel test runs.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job, played through the example's scene "main" as a player would, then the blast tiers.
public class JobTests
{
    public JobTests()
    {
        // Otherwise a best score saved by an earlier test or run would show; File.Delete does
        // nothing when the file is missing.
        File.Delete("PlayerPrefs.txt");
        // Input axes are static, so values set by an earlier test would still push the player.
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 0);
        SceneManager.AddScene("main", MainScene.Build);
        SceneManager.LoadScene("main");
        Engine.Step();
    }

    /// <summary>
    /// The press is read in the next frame. 1.1 s is 55 frames, past the bed's FallingEnded event
    /// 50 frames after the trigger.
    /// </summary>
    static void StartRound()
    {
        Input.Press("space");
        Engine.Run(1.1f);
    }

    // Stops the spawner and clears its enemies, gone at the end of the frame, for tests that place their own.
    static void Quiet()
    {
        Spawner.instance.StopSpawn();
        Spawner.instance.RemoveAllEnemies();
        Engine.Step();
    }

    /// <summary>
    /// On return the copy is active and has had OnEnable. isDeadly is set before its Start, which
    /// runs in the next Step.
    /// </summary>
    static EnemyLogic Place(Vector3 position, bool deadly = false)
    {
        EnemyLogic enemy = Object.Instantiate(Spawner.instance.Enemy, position, Quaternion.identity).GetComponent<EnemyLogic>();
        enemy.isDeadly = deadly;
        return enemy;
    }

    /// <summary>
    /// Transform.Find checks only direct children, so the label must be an immediate child of the
    /// UI object.
    /// </summary>
    static Text UIText(string name) { return GameManager.instance.UI.transform.Find(name).GetComponent<Text>(); }
    static Text ScoreText(EnemyLogic enemy) { return enemy.transform.Find("Canvas").Find("ScoreText").GetComponent<Text>(); }

    // Sets the power as the editor would, then presses Space for a frame; gives the blasts made.
    static GameObject[] Fire(int power)
    {
        Player.instance.PowerLvl = power;
        Input.Press("space");
        Engine.Step();
        // FindGameObjectsWithTag skips inactive objects, so the hidden Blast prefab is never
        // counted.
        return GameObject.FindGameObjectsWithTag("Blast");
    }

    // Collects one harmless enemy (+200), then touches a deadly one.
    static void ScoreAndDie()
    {
        Place(Player.instance.transform.position + new Vector3(0, -1, 0));
        Engine.Run(0.3f);
        // The deadly copy overlaps the player at once, so the next Step's physics sends the
        // trigger entry.
        Place(Player.instance.transform.position, true);
        Engine.Step();
    }

    [Fact]
    public void SpaceOnTheTitleStartsTheRoundWhenTheBedHasFallen()
    {
        GameManager manager = GameManager.instance;
        Input.Press("space");
        // 0.9 s is 45 frames, short of the 50 frames before FallingEnded; 0.2 s more makes 55.
        Engine.Run(0.9f);
        Assert.False(manager.GameStarted || manager.PlayerGO.activeSelf);
        Engine.Run(0.2f);
        Assert.True(manager.GameStarted && manager.UI.gameObject.activeSelf && manager.PlayerGO.activeSelf);
        Assert.False(manager.GameStartUI.activeSelf);
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Enemy"));
        Engine.Run(0.3f);
        Assert.True(manager.PlayerGO.transform.position.y < 10);
        Assert.True(manager.BedAnimationsGO.activeSelf);
        // The bed stays until TransitionOutEnded at 100 frames: 1.4 s is 70 frames and 2.1 s is
        // 105.
        Engine.Run(0.7f);
        Assert.False(manager.BedAnimationsGO.activeSelf);
    }

    [Fact]
    public void AxesPushThePlayerWithVerticalAtThirtyPercentAndItTurnsTowardItsVelocity()
    {
        StartRound();
        Rigidbody2D body = Player.instance.GetComponent<Rigidbody2D>();
        body.velocity = Vector2.zero;
        Input.SetAxis("Horizontal", 1);
        Input.SetAxis("Vertical", 1);
        Engine.Step();
        // Force (10, 3) and gravity for one step, then drag 1.
        Assert.Equal(10 * 0.02f / 1.02f, body.velocity.x, 4);
        Assert.Equal((3 - 9.81f) * 0.02f / 1.02f, body.velocity.y, 4);
        // Atan2 gives about −34°, so the player should face about 56° around z. The quaternions
        // are compared with no tolerance.
        float angle = Mathf.Atan2(body.velocity.y, body.velocity.x) * Mathf.Rad2Deg;
        Assert.Equal(Quaternion.AngleAxis(angle + 90, Vector3.forward), Player.instance.transform.rotation);
    }

    [Fact]
    public void CompletePlayerControllerPushesItsBodyWithAxisInputTimesSpeed()
    {
        GameObject ball = new GameObject("Ball");
        Rigidbody2D body = ball.AddComponent<Rigidbody2D>();
        body.gravityScale = 0;
        ball.AddComponent<CompletePlayerController>().speed = 5;
        Input.SetAxis("Horizontal", 1);
        Input.SetAxis("Vertical", -1);
        Engine.Step();
        // Any new GameObject joins Engine's list, so this bare object is stepped too. With gravity
        // off, drag 0 and mass 1, a push of 5 for one frame gives 5 × 0.02 = 0.1 on each axis.
        Assert.Equal(0.1f, body.velocity.x, 4);
        Assert.Equal(-0.1f, body.velocity.y, 4);
    }

    [Fact]
    public void EnemiesSpawnBelowTheViewEverySecondRiseAndLeaveThroughTheTop()
    {
        Input.Press("space");
        Engine.Run(1.02f);
        Transform first = GameObject.FindGameObjectsWithTag("Enemy").Single().transform;
        // The view's bottom edge is y = −10 (camera at 0, size 10), so −11 is below it; x must
        // stay within the half width of 10 × 9/16 = 5.625.
        Assert.Equal(-11, first.position.y, 3);
        Assert.InRange(first.position.x, -5.625f, 5.625f);
        Engine.Run(0.5f);
        // Rising from −11 to −6 in 0.5 s is 10 units a second.
        Assert.Equal(-6, first.position.y, 3);
        Engine.Run(0.5f);
        Animator[] sprites = GameObject.FindGameObjectsWithTag("Enemy").Select(e => e.transform.Find("Sprite").GetComponent<Animator>()).ToArray();
        Assert.Equal(2, sprites.Length);
        Assert.NotEqual(sprites[0].GetCurrentAnimatorStateInfo(0).normalizedTime, sprites[1].GetCurrentAnimatorStateInfo(0).normalizedTime);

        // Placed at y 11, above the view, it is still there after 5 frames and gone after 15.
        // Object's == reads the destroyed component as null.
        EnemyLogic leaving = Place(new Vector3(0, 11, 0));
        Engine.Run(0.1f);
        Assert.False(leaving == null);
        Engine.Run(0.2f);
        Assert.True(leaving == null);
    }

    [Fact]
    public void PassingThroughAHarmlessEnemyCollectsOnEntryAndTurnsItDeadlyOnExit()
    {
        StartRound();
        Quiet();
        Player player = Player.instance;
        player.PowerLvl = 3;
        // The enemy's 2 by 2 box and the player's 1 by 1 box overlap while their centres are less
        // than 1.5 apart, so one unit below touches at the next Step.
        EnemyLogic enemy = Place(player.transform.position + new Vector3(0, -1, 0));
        Engine.Step();
        Assert.Equal("200", GameManager.instance.TotalScoreText.text);
        // One collect at power 3 gives 4: bar sprite 4, the tier-one colour on Trail3, and the
        // Space guide shown.
        Assert.Equal(4, player.PowerLvl);
        Assert.Same(player.PowerBarSprites[4], player.PowerBar.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(player.PowerLvl1Color, player.Trail3.GetComponent<TrailRenderer>().endColor);
        Assert.True(UIText("PowerUseGuide").gameObject.activeInHierarchy);
        Assert.False(enemy.isDeadly);

        // Within 0.3 s the boxes have parted, and the exit has turned the enemy deadly.
        Engine.Run(0.3f);
        Assert.True(enemy.isDeadly);
        Assert.Equal("+ 200", ScoreText(enemy).text);
        float y = enemy.transform.position.y;
        // The collected enemy then stays put for 0.5 s with its score shown, and the text is
        // hidden within the next 0.5 s.
        Engine.Run(0.5f);
        Assert.Equal(y, enemy.transform.position.y);
        Assert.True(ScoreText(enemy).gameObject.activeSelf);
        Engine.Run(0.5f);
        Assert.False(ScoreText(enemy).gameObject.activeSelf);

        // Past the last bar sprite the collect still counts, with the full bar and the top tier's trail.
        player.PowerLvl = 12;
        Place(player.transform.position);
        Engine.Step();
        Assert.Equal("400", GameManager.instance.TotalScoreText.text);
        Assert.Same(player.PowerBarSprites[12], player.PowerBar.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(player.PowerLvl3Color, player.Trail1.GetComponent<TrailRenderer>().endColor);
    }

    [Fact]
    public void ABlastAtPowerFourClearsDeadlyEnemiesAndSparesHarmlessOnes()
    {
        StartRound();
        Quiet();
        Player player = Player.instance;
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        // Both enemies lie inside the half width of 5 that a power-4 blast's scale of 10 gives (3
        // right, and 3 left with 2 down), so only deadliness decides which one goes.
        EnemyLogic deadly = Place(player.transform.position + new Vector3(3, 0, 0), true);
        EnemyLogic harmless = Place(player.transform.position + new Vector3(-3, -2, 0));
        Engine.Step();
        GameObject blast = Fire(4).Single();
        // While the blast is out the drag is 10, the power is spent to 0, and the bar shows sprite
        // 0.
        Assert.Equal(10, body.drag);
        Assert.Equal(0, player.PowerLvl);
        Assert.Same(player.PowerBarSprites[0], player.PowerBar.GetComponent<SpriteRenderer>().sprite);

        Engine.Step();
        // The deadly enemy is worth the prefab's ScorePerDestroy of 500.
        Assert.Equal("500", GameManager.instance.TotalScoreText.text);
        Assert.Equal("+ 500", ScoreText(deadly).text);
        Assert.False(harmless.isDeadly || ScoreText(harmless).gameObject.activeSelf);
        // 0.8 s is 40 frames; by then the enemy and the blast are destroyed and the drag is back
        // to 1.
        Engine.Run(0.8f);
        Assert.True(deadly == null && blast == null);
        Assert.Equal(1, body.drag);

        // A round lost while the blast is out still clears it and gives the next round its drag.
        Fire(4);
        Place(player.transform.position, true);
        Engine.Run(0.8f);
        StartRound();
        Assert.Empty(GameObject.FindGameObjectsWithTag("Blast"));
        Assert.Equal(1, body.drag);
    }

    [Fact]
    public void BlastTiersFollowPowerAndBelowFourNothingFires()
    {
        StartRound();
        Quiet();
        Player player = Player.instance;
        // Powers 4, 9 and 12 give scales of 10, 20 and 30 in the tier colours. The 0.8 s between
        // shots clears each blast, so Single sees only the new one.
        foreach (var (power, radius, color) in new[] { (4, 10f, player.PowerLvl1Color), (9, 20f, player.PowerLvl2Color), (12, 30f, player.PowerLvl3Color) })
        {
            GameObject blast = Fire(power).Single();
            Assert.Equal(radius, blast.transform.localScale.x);
            Assert.Equal(color, blast.GetComponent<SpriteRenderer>().color);
            Engine.Run(0.8f);
        }
        // At power 3 no blast appears and the power is kept.
        Assert.Empty(Fire(3));
        Assert.Equal(3, player.PowerLvl);
    }

    [Fact]
    public void FallingBelowTheViewLoopsToTheTopForAHundredWithTrailsHidden()
    {
        StartRound();
        Quiet();
        Player player = Player.instance;
        // At y −9.9 the player is at the view's bottom. Within 5 frames it is back between 9 and
        // 10, worth 100, with all three trails hidden.
        player.transform.position = new Vector3(0.21f, -9.9f, 0);
        Engine.Run(0.1f);
        Assert.InRange(player.transform.position.y, 9, 10);
        Assert.Equal("100", GameManager.instance.TotalScoreText.text);
        Assert.False(player.Trail1.activeSelf || player.Trail2.activeSelf || player.Trail3.activeSelf);
        // The trails are shown again 0.4 s later.
        Engine.Run(0.4f);
        Assert.True(player.Trail1.activeSelf && player.Trail2.activeSelf && player.Trail3.activeSelf);

        // A round lost just after a loop still brings the trails back.
        player.transform.position = new Vector3(0.21f, -9.9f, 0);
        Engine.Run(0.1f);
        Place(player.transform.position, true);
        Engine.Run(0.4f);
        Assert.True(player.Trail1.activeSelf && player.Trail2.activeSelf && player.Trail3.activeSelf);
    }

    [Fact]
    public void TouchingADeadlyEnemyEndsTheRoundAndResetsIt()
    {
        GameManager manager = GameManager.instance;
        StartRound();
        Player player = Player.instance;
        ScoreAndDie();
        // After death the round is off, the UI and player are hidden, the bed and title are shown,
        // the best score of 200 is saved, and the position, power and total are reset.
        Assert.False(manager.GameStarted || manager.UI.gameObject.activeSelf || manager.PlayerGO.activeSelf);
        Assert.True(manager.BedAnimationsGO.activeSelf && manager.GameStartUI.activeSelf);
        Assert.Equal(200, PlayerPrefs.GetInt("highscore", 0));
        Assert.Equal(new Vector3(0.21f, 10, 0), player.transform.position);
        Assert.Equal(0, player.PowerLvl);
        Assert.Equal("0", manager.TotalScoreText.text);
        // 1.5 s is 75 frames, by which no enemy remains.
        Engine.Run(1.5f);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));

        StartRound();
        Assert.True(manager.GameStarted && manager.PlayerGO.activeSelf);
    }

    [Fact]
    public void TheHighScoreShowsTheSavedBestInTheNextRoundAndAfterAReload()
    {
        // The constructor deleted the prefs file, so the shown best starts at 0.
        Assert.Equal("0", UIText("HighScoreValue").text);
        StartRound();
        ScoreAndDie();
        StartRound();
        Assert.Equal("200", UIText("HighScoreValue").text);
        // LoadScene rebuilds every object. The 200 still shows after one Step, because the prefs
        // file outlives the reload.
        SceneManager.LoadScene("main");
        Engine.Step();
        Assert.Equal("200", UIText("HighScoreValue").text);
    }

    [Fact]
    public void TheWallsSitJustOutsideTheView()
    {
        GameManager manager = GameManager.instance;
        // 6.125 is the view's half width of 5.625 plus half the walls' width of 1.
        Assert.Equal(11.5f, manager.SceneBoundaryUp.transform.position.y, 4);
        Assert.Equal(-6.125f, manager.SceneBoundaryLeft.transform.position.x, 4);
        Assert.Equal(6.125f, manager.SceneBoundaryRight.transform.position.x, 4);
    }

    [Fact]
    public void TheButtonsHideTheMenuAndPanelQuitAndRestart()
    {
        TitleScreenButtons buttons = Object.FindObjectOfType<TitleScreenButtons>();
        GameManager before = GameManager.instance;
        Program.Click("NewGame");
        Assert.False(buttons.GameMenuUI.activeSelf);
        Program.Click("ReStartGame");
        // ReStartGame reloads the scene; the old manager is destroyed, and == reads it as null.
        Assert.True(before == null);
        Assert.True(Object.FindObjectOfType<TitleScreenButtons>().GameMenuUI.activeSelf);
        Program.Click("HideGameOverUI");
        Assert.False(GameManager.instance.GameOverUI.activeSelf);
        Program.Click("ExitGame");
        Assert.True(Application.hasQuit);
        // hasQuit is static, so it is cleared to keep it from carrying into later tests.
        Application.hasQuit = false;
    }
}
