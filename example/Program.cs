// The start: it does the Unity player's part. It builds the title level and the game level with their
// prefabs (blank placeholders for art and sound), then runs one frame for each line of standard input,
// the KeyCodes held in that frame named on the line.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Start must come first: Play only sends frames and relies on Player.levels and the title
    /// scene that Start builds.
    /// </summary>
    public static void Main()
    {
        Start();
        Play(Console.In);
    }

    /// <summary>
    /// The array order fixes the level numbers (TitleLevel is 0, GameLevel is 1) for Player.Load
    /// and Application.LoadLevel. Load(0) clears the scene and builds the title at once. Tests call
    /// this again to restart from the title.
    /// </summary>
    public static void Start()
    {
        Player.levels = new Action[] { TitleLevel, GameLevel };
        Player.Load(0);
    }

    /// <summary>
    /// Each line is one frame, and the loop ends at the end of input or once a frame has set
    /// Player.quit. Words must be exact KeyCode names: "Space UpArrow" holds both keys, a blank
    /// line holds none, and an unknown word makes Enum.Parse throw.
    /// </summary>
    public static void Play(TextReader input)
    {
        string line;
        while (!Player.quit && (line = input.ReadLine()) != null)
        {
            Player.Frame(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(key => (KeyCode)Enum.Parse(typeof(KeyCode), key)));
        }
    }

    static void TitleLevel()
    {
        // Only the title object is placed, so it alone gets Start and Update calls.
        GameObject title = Place(new GameObject("Title"));
        title.AddComponent<AudioSource>().clip = new AudioClip { name = "TitleMusic" };
        title.AddComponent<RunMainScene>();
    }

    static void GameLevel()
    {
        // Objects not passed to Place are prefabs. Outside Player.scene they get no Start, Update
        // or trigger calls, and scripts copy them into the scene with Instantiate.
        GameObject emitter = new GameObject("Emitter");

        GameObject trailNode = new GameObject("TrailNode");
        trailNode.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        trailNode.AddComponent<Renderer>();
        // The node's collider starts as a disabled trigger, and Instantiate copies both public
        // fields. So a fresh node overlaps nothing until a script enables its collider.
        Collider trailCollider = trailNode.AddComponent<Collider>();
        trailCollider.isTrigger = true;
        trailCollider.enabled = false;
        // 20 seconds is 1000 frames at the fixed Time.deltaTime of 0.02.
        trailNode.AddComponent<TrailNodeScript>().lifeTime = 20;

        GameObject lineDetector = new GameObject("LineDetector");
        lineDetector.transform.localScale = new Vector3(1, 1, 4);
        lineDetector.AddComponent<Collider>();
        lineDetector.AddComponent<LineDetector>().neutralAltitude = 0;

        GameObject score = new GameObject("Score");
        score.AddComponent<GUIText>();
        score.AddComponent<AudioSource>();
        Score scoreScript = score.AddComponent<Score>();
        scoreScript.jumpBonusSound = new AudioClip { name = "JumpBonus" };
        scoreScript.slideBonusSound = new AudioClip { name = "SlideBonus" };
        // One emitter with nothing but a Transform serves as every particle prefab in this level.
        scoreScript.jumpBonusParticleEmitterPrefab = emitter;
        scoreScript.slideBonusParticleEmitterPrefab = emitter;

        PlayingField field = Place(new GameObject("PlayingField")).AddComponent<PlayingField>();
        // The field spans x from -10 to 10 and y from -6 to 6.5, and the tests expect the blip to
        // stop at exactly 6.5 and -6.
        field.boundsLeft = -10;
        field.boundsRight = 10;
        field.boundsUp = 6.5f;
        field.boundsDown = -6;

        GameObject blip = new GameObject("Blip");
        blip.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        blip.AddComponent<Renderer>();
        blip.AddComponent<Collider>();
        blip.AddComponent<AudioSource>();
        BlipScript blipScript = blip.AddComponent<BlipScript>();
        blipScript.horizontalSpeed = 5;
        blipScript.upDownSpeed = 4;
        // At 0.02 s a frame, trailInterval 0.1 is five frames, jumpDuration 0.6 is thirty and
        // jumpRechargeInterval 1 is fifty.
        blipScript.trailInterval = 0.1f;
        blipScript.jumpStrength = 2;
        blipScript.defaultAltitude = 0;
        blipScript.jumpDuration = 0.6f;
        blipScript.jumpRechargeInterval = 1;
        blipScript.palette = new[] { new Material { name = "Red" }, new Material { name = "Green" }, new Material { name = "Blue" } };
        blipScript.startSound = new AudioClip { name = "Start" };
        blipScript.jumpSound = new AudioClip { name = "Jump" };
        blipScript.slideSound = new AudioClip { name = "Slide" };
        blipScript.trailNodePrefab = trailNode;
        blipScript.lineDetectorPrefab = lineDetector;
        blipScript.scorePrefab = score;
        blipScript.jumpEmitter = emitter;
        blipScript.startEmitter = emitter;
        blipScript.movementEmitter = emitter;
        blipScript.slideEmitter = emitter;
        blipScript.arenaBounds = field;

        GameObject marker = Place(new GameObject("RespawnMarker"));
        marker.AddComponent<Renderer>();
        RespawnMarker markerScript = marker.AddComponent<RespawnMarker>();
        markerScript.paddlePos = new Vector3(-9, 0, 0);
        markerScript.paddleSpeed = 5;
        markerScript.respawnTimeLimit = 3;
        markerScript.transformScale = new Vector3(0.3f, 0.3f, 0);

        GameObject gameOverPlane = Place(new GameObject("GameOverPlane"));
        gameOverPlane.AddComponent<Renderer>();

        GameObject highScore = Place(new GameObject("HighScore"));
        highScore.AddComponent<GUIText>();

        GameObject game = Place(new GameObject("Game"));
        game.AddComponent<AudioSource>();
        Game gameScript = game.AddComponent<Game>();
        gameScript.playingField = field.gameObject;
        gameScript.respawnMarker = marker;
        gameScript.gameOverPlane = gameOverPlane;
        gameScript.highScoreField = highScore;
        gameScript.blipPrefab = blip;
        gameScript.collisionSound = new AudioClip { name = "Collision" };
        gameScript.collisionEmitter = emitter;
        // Space and the arrow keys are shared between marker and blip, and the tests use the same
        // keys before and after a launch.
        gameScript.launchBlipButton = KeyCode.Space;
        gameScript.blipJumpButton = KeyCode.Space;
        gameScript.blipUpButton = KeyCode.UpArrow;
        gameScript.blipDownButton = KeyCode.DownArrow;
        gameScript.spawnMarkerUpButton = KeyCode.UpArrow;
        gameScript.spawnMarkerDownButton = KeyCode.DownArrow;
        gameScript.playAgainButton = KeyCode.Return;
        // Set last because the marker is built before the Game script it refers to.
        markerScript.game = gameScript;
    }

    static GameObject Place(GameObject obj)
    {
        // Returns the same object so that placing it and adding its first component can be
        // chained.
        Player.scene.Add(obj);
        return obj;
    }
}
