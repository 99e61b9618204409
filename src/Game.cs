/*
 * Runs the game as three states (aiming, play and game over), driven by keys set in the inspector.
 * Update checks the quit and fullscreen keys every frame, then hands input to the current state's
 * handler. The Switch methods change state and start or stop the blip and the respawn marker. The
 * blip calls back through SwitchToAiming, RegisterTrailNode and BlipCollidedWithTrail.
 */
using UnityEngine;
using System;
using System.Collections;
using Object = UnityEngine.Object;

public class Game : MonoBehaviour
{

    public GameObject blip;
    public GameObject playingField;
    public GameObject respawnMarker;
    public GameObject gameOverPlane;

    public KeyCode playAgainButton;
    public KeyCode launchBlipButton;
    public KeyCode quitGameButton = KeyCode.Escape;

    public KeyCode blipUpButton;
    public KeyCode blipDownButton;
    public KeyCode blipJumpButton;
    public KeyCode toggleFullscreenButton = KeyCode.F1;

    public KeyCode spawnMarkerUpButton;
    public KeyCode spawnMarkerDownButton;

    public GameObject highScoreField;

    BlipScript blipScript;
    RespawnMarker respawnMarkerScript;

    public GameObject blipPrefab;

    public AudioClip collisionSound;
    public GameObject collisionEmitter;

    public enum STATE
    {
        AIMING,
        IN_PLAY,
        DEAD
    }

    public STATE gameState;

    /// <summary>
    /// Trail nodes the blip reports through RegisterTrailNode, kept so RestartGame can destroy the
    /// whole trail at once.
    /// </summary>
    ArrayList trailNodes = new ArrayList();

    // Use this for initialization
    void Start()
    {
        RestartGame();
    }

    private void RestartGame()
    {
        //Hide the game over plane.
        gameOverPlane.renderer.enabled = false;
        highScoreField.guiText.text = string.Empty;

        //Remove all trail nodes.
        foreach (GameObject trailNode in trailNodes)
        {
            Destroy(trailNode);
        }

        // Destroying the old blip runs its OnDisable, which removes its score display and line
        // detector; the new blip makes fresh ones in its own Start.
        Destroy(blip);
        blip = (GameObject)Instantiate(blipPrefab);

        //Point the scripts at their respective objects.
        blipScript = blip.GetComponent<BlipScript>();
        // Set straight after Instantiate, so it is in place before the new blip's Start reads it
        // to find this Game.
        blipScript.game = gameObject;
        respawnMarkerScript = respawnMarker.GetComponent<RespawnMarker>();

        //Start the game in aiming mode.
        SwitchToAiming();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(quitGameButton))
        {
            Application.Quit();
        }

        if (Input.GetKeyUp(toggleFullscreenButton))
        {
            Screen.fullScreen = !Screen.fullScreen;
        }

        switch (gameState)
        {
            case STATE.AIMING:
                AimingUpdate();
                break;
            case STATE.IN_PLAY:
                InPlayUpdate();
                break;
            case STATE.DEAD:
                InDeadState();
                break;
        }
    }

    public void BlipCollidedWithTrail()
    {
        audio.clip = collisionSound;
        audio.Play();
        Object particles = Instantiate(collisionEmitter, blip.transform.position, Quaternion.identity);
        Destroy(particles, 0.5f);
        Debug.Log("Collision!");

        SwitchToGameOver();

    }

    private void InPlayUpdate()
    {
        //If one of the move up/down buttons is let go, stop the vertical movement.
        if (Input.GetKeyUp(blipDownButton) || Input.GetKeyUp(blipUpButton))
        {
            blipScript.ClearMovement();
        }

        //Move the ball according to player input.
        if (Input.GetKeyDown(blipUpButton))
        {
            blipScript.SetVerticalMoveMode(BlipScript.VERTICAL_MODE.UP);
        }

        // If both keys go down in the same frame, this later test wins and the blip moves down.
        if (Input.GetKeyDown(blipDownButton))
        {
            blipScript.SetVerticalMoveMode(BlipScript.VERTICAL_MODE.DOWN);
        }
        if (Input.GetKeyDown(blipJumpButton))
        {
            blipScript.Jump();
        }
    }

    public void AimingUpdate()
    {

        // GetKey is true on every held frame, so the marker keeps moving while the key is down;
        // launching needs a fresh press.
        if (Input.GetKey(spawnMarkerUpButton))
        {
            respawnMarkerScript.PaddleUp();
        }


        if (Input.GetKey(spawnMarkerDownButton))
        {
            respawnMarkerScript.PaddleDown();
        }

        if (Input.GetKeyDown(launchBlipButton))
        {
            SwitchToPlaying();
        }
    }

    private void InDeadState()
    {
        if (Input.GetKeyDown(playAgainButton))
        {
            RestartGame();
        }
    }

    /// <summary>
    /// Reached on restart and from the blip once it passes the right bound. The marker restarts its
    /// countdown while the blip stops and hides.
    /// </summary>
    public void SwitchToAiming()
    {
        gameState = STATE.AIMING;
        respawnMarkerScript.StartMarker();
        blipScript.StopBlip();
    }

    public void SwitchToPlaying()
    {
        gameState = STATE.IN_PLAY;
        // The blip spawns wherever the marker sits now. RespawnMarker also calls this itself when
        // its timer runs out.
        blipScript.StartBlip(respawnMarker.transform.position);
        respawnMarkerScript.StopMarker();
    }

    public void SwitchToGameOver()
    {
        gameState = STATE.DEAD;
        blipScript.StopBlip();
        respawnMarkerScript.StopMarker();
        gameOverPlane.renderer.enabled = true;
        // Score.highScore is static, so it keeps the best score across restarts.
        highScoreField.guiText.text = string.Empty + Score.highScore;
    }

    public void RegisterTrailNode(GameObject node)
    {
        trailNodes.Add(node);
    }
}
