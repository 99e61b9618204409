/*
 * Plays the example's levels headlessly and checks what the scripts print and how the scene's
 * objects change. The constructor sends Console output to a StringWriter, resets the static quit
 * flag and high score, builds the title and runs one idle frame, so every test starts from the
 * same point. Helpers repeat a key line for a number of frames, find objects in Player.scene by
 * name, and read the score back from the printed text. Assertions check the printed "[sound]" and
 * "[name]" lines and the transforms, renderers and colliders of the scene objects.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's own levels, one line of keys a frame, from the title (level 0).
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test reads only its own output.
    /// </summary>
    StringWriter output = new StringWriter();

    public GameTests()
    {
        Console.SetOut(output);
        Player.quit = false;
        // Static, so without this reset a previous test's best score would carry over.
        global::Score.highScore = 0;
        Program.Start();
        // The first frame runs the title's Start, which is why the title music is already in the
        // output.
        Play(1);
    }

    void Play(int frames, string keys = "")
    {
        // Play(3, "UpArrow") feeds "UpArrow\n" three times, giving three frames with UpArrow held.
        // An empty keys string gives frames with nothing held.
        Program.Play(new StringReader(string.Concat(Enumerable.Repeat(keys + "\n", frames))));
    }

    // From the title into the game, aiming.
    void EnterGame()
    {
        // Player.Frame loads a requested level only at the end of the frame, so the second, empty
        // frame is the first to run the game level's scripts. It also releases Space, so the next
        // Space counts as a new key-down.
        Play(1, "Space");
        Play(1);
    }

    // Into the game and a launch at once from the marker at paddlePos.
    void Launch()
    {
        EnterGame();
        Play(1, "Space");
    }

    static GameObject Find(string name)
    {
        // Last picks, of several objects with one name, the one added to the scene most recently.
        // It throws if none exists.
        return Player.scene.Last(obj => obj.name == name);
    }

    static Vector3 Position(string name)
    {
        return Find(name).transform.position;
    }

    static GameObject[] Nodes()
    {
        // In scene order, which is creation order, so index 0 is the oldest node.
        return Player.scene.Where(obj => obj.name == "TrailNode").ToArray();
    }

    int Score()
    {
        // GUIText prints only when its text changes, so the last score line is the current score.
        // 15 is the length of "[Score] Score: ".
        return int.Parse(output.ToString().Split('\n').Last(line => line.StartsWith("[Score] Score: ")).Substring(15));
    }

    [Fact]
    public void TitlePlaysMusicSpaceStartsTheGameAndLeftAloneTheBlipLaunches()
    {
        Assert.Contains("[sound] TitleMusic", output.ToString());
        EnterGame();
        Assert.Contains(Player.scene, obj => obj.name == "Game");
        // respawnTimeLimit 3 is 150 frames of 0.02 s, so the blip must be hidden after 148 idle
        // frames and shown after 150.
        Play(148);
        Assert.False(Find("Blip").renderer.enabled);
        Play(2);
        Assert.True(Find("Blip").renderer.enabled);
        Assert.Contains("[sound] Start", output.ToString());
        Play(10);
        Assert.True(Score() > 0);
    }

    [Fact]
    public void MarkerGrowsMovesAndLaunchesTheBlip()
    {
        EnterGame();
        Play(10);
        Transform marker = Find("RespawnMarker").transform;
        Assert.Equal(-9f, marker.position.x);
        Assert.True(marker.localScale.x > 1f);
        Play(10, "UpArrow");
        Play(1);
        // 10 frames at paddleSpeed 5 and 0.02 s each move the marker 10 × 0.1 = 1.0.
        Assert.Equal(1f, marker.position.y, 3);
        Play(1, "Space");
        Assert.Equal(1f, Position("Blip").y, 3);
        Assert.True(Find("Blip").renderer.enabled);
        Assert.False(Find("RespawnMarker").renderer.enabled);
    }

    [Fact]
    public void BlipFliesSteersAndLeavesAScoringTrail()
    {
        Launch();
        Play(30);
        Assert.Equal(0f, Position("Blip").y);
        Assert.True(Position("Blip").x > -6f);
        Assert.Equal(10 * Nodes().Length, Score());
        Assert.All(Nodes(), node => Assert.Same(Find("Blip").renderer.material, node.renderer.material));

        int score = Score();
        int nodes = Nodes().Length;
        Play(10, "UpArrow");
        // 10 frames at upDownSpeed 4 give 10 × 0.08 = 0.8, and each node laid away from altitude 0
        // is expected to count 20 instead of 10.
        Assert.Equal(0.8f, Position("Blip").y, 3);
        Assert.Equal(score + 20 * (Nodes().Length - nodes), Score());
        Play(10);
        Assert.Equal(0.8f, Position("Blip").y, 3);
    }

    [Fact]
    public void AtTheRightBoundAimingStartsAgainAndTheNextLaunchMakesTheTrailSolid()
    {
        Launch();
        // 200 frames at horizontalSpeed 5 are 20 units, more than the 19 from x -9 to the right
        // bound of 10.
        Play(200);
        Assert.False(Find("Blip").renderer.enabled);
        Assert.True(Find("RespawnMarker").renderer.enabled);
        Assert.All(Nodes(), node => Assert.False(node.collider.enabled));

        Play(10, "UpArrow");
        Play(1, "Space");
        Assert.True(Find("Blip").renderer.enabled);
        Assert.All(Nodes().Take(10), node => Assert.True(node.collider.enabled));
        Play(200);
        Assert.DoesNotContain("Collision", output.ToString());
    }

    [Fact]
    public void CrashOnTheTrailEndsTheGameAndReturnPlaysAgain()
    {
        Launch();
        Play(350);
        Assert.Contains("[sound] Collision", output.ToString());
        Assert.True(Find("GameOverPlane").renderer.enabled);
        Assert.False(Find("RespawnMarker").renderer.enabled);
        Assert.Contains("[HighScore] " + Score(), output.ToString());
        int best = Score();
        Vector3 stopped = Position("Blip");
        Play(10);
        Assert.Equal(stopped.x, Position("Blip").x);

        Play(1, "Return");
        Play(1);
        Assert.Empty(Nodes());
        Assert.Equal(0, Score());
        Assert.False(Find("GameOverPlane").renderer.enabled);
        Assert.True(Find("RespawnMarker").renderer.enabled);
        Assert.Equal(best, global::Score.highScore);
    }

    [Fact]
    public void JumpingOverASolidTrailGivesTheJumpBonusAndPassingBesideItTheSlideBonus()
    {
        Launch();
        Play(200);
        Play(20, "UpArrow");
        Play(1, "Space");
        Play(9, "DownArrow");
        Play(1, "DownArrow Space");
        Play(30, "DownArrow");
        Assert.Contains("[sound] Jump\n", output.ToString());
        Assert.Contains("[sound] JumpBonus", output.ToString());
        Assert.DoesNotContain("SlideBonus", output.ToString());
        Assert.DoesNotContain("Collision", output.ToString());

        // Restarts without the constructor's reset, so the output of the first half remains and
        // the DoesNotContain below covers both runs.
        Program.Start();
        Launch();
        Play(200);
        Play(6, "UpArrow");
        Play(1, "Space");
        Play(30);
        Assert.Contains("[sound] SlideBonus", output.ToString());
        Assert.DoesNotContain("Collision", output.ToString());
    }

    [Fact]
    public void TrailNodesVanishAfterTheirLifetime()
    {
        Launch();
        Play(10);
        GameObject first = Nodes()[0];
        // A lifetime of 20 s is 1000 frames. The first node, made within ten frames of launch,
        // must still exist 985 frames later and be gone 10 frames after that.
        Play(985);
        Assert.Contains(first, Player.scene);
        Play(10);
        Assert.DoesNotContain(first, Player.scene);
    }

    [Fact]
    public void EscapeQuitsAndF1TogglesFullScreen()
    {
        EnterGame();
        bool fullScreen = Screen.fullScreen;
        Play(1, "F1");
        Play(1);
        Assert.NotEqual(fullScreen, Screen.fullScreen);
        Play(1, "Escape");
        // Application.Quit sets Player.quit, which also stops Program.Play from reading further
        // lines.
        Assert.True(Player.quit);
    }

    [Fact]
    public void MarkerStopsAtItsLimits()
    {
        EnterGame();
        // 80 frames at 0.1 a frame are 8 units, enough to reach either limit from 0.
        Play(80, "UpArrow");
        Play(1);
        Assert.InRange(Find("RespawnMarker").transform.position.y, 6.2f, 6.31f);
        Program.Start();
        Play(1);
        EnterGame();
        Play(80, "DownArrow");
        Play(1);
        Assert.InRange(Find("RespawnMarker").transform.position.y, -5.61f, -5.5f);
    }

    [Fact]
    public void BlipStaysInsideTheUpAndDownBounds()
    {
        EnterGame();
        Play(30, "UpArrow");
        Play(1, "Space");
        Play(50, "UpArrow");
        Assert.Equal(6.5f, Position("Blip").y);
        Play(150);
        Play(90, "DownArrow");
        Play(1, "Space");
        Play(10, "DownArrow");
        Assert.Equal(-6f, Position("Blip").y);
    }

    [Fact]
    public void NoSecondJumpBeforeTheRechargeInterval()
    {
        Launch();
        Play(50);
        Play(1, "Space");
        Play(35);
        Play(1, "Space");
        // The second Space comes 36 frames (0.72 s) after the first, inside the 1 s recharge
        // interval, so only one jump sound may appear.
        Assert.Single(output.ToString().Split('\n'), line => line == "[sound] Jump");
        Play(60);
        Play(1, "Space");
        Play(1);
        Assert.True(Position("Blip").z < 0f);
    }

    [Fact]
    public void EachLaunchTakesAnotherPaletteColour()
    {
        EnterGame();
        BlipScript blip = Find("Blip").GetComponent<BlipScript>();
        // With two colours, a launch that takes another colour must differ from the previous
        // launch's colour.
        blip.palette = blip.palette.Take(2).ToArray();
        Play(1, "Space");
        for (int pass = 0; pass < 5; pass++)
        {
            Material colour = Find("Blip").renderer.material;
            Play(200);
            Play(10, "UpArrow");
            Play(1, "Space");
            Assert.NotSame(colour, Find("Blip").renderer.material);
        }
    }

    [Fact]
    public void AnEmptyPaletteCannotLaunch()
    {
        EnterGame();
        Find("Blip").GetComponent<BlipScript>().palette = new Material[0];
        // MonoBehaviour.Send invokes with DoNotWrapExceptions, so the script's exception reaches
        // the test unwrapped.
        Assert.Throws<MissingReferenceException>(() => Play(1, "Space"));
    }
}
