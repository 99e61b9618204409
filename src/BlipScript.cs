using UnityEngine;
using System;
using System.Collections;
using Object = UnityEngine.Object;

public class BlipScript : MonoBehaviour
{
    /// <summary>
    /// Shared by all blips and never reset, so it keeps counting across level loads.
    /// </summary>
    private static int s_InstanceCount = 0;
    public enum VERTICAL_MODE
    {
        UP = 1,
        DOWN = -1,
        NONE = 0
    }

    public float horizontalSpeed;
    Vector3 velocity = new Vector3();
    public float upDownSpeed;
    public float trailInterval;
    private float trailTimer;
    public bool nodesInheritRotation;
    private float jumpTimer;
    public float jumpStrength;
    private bool isJumping;
    public float defaultAltitude;
    public float jumpDuration;
    private float timeSinceLastJump;
    public float jumpRechargeInterval;
    private GameObject scoreObject;
    public GameObject lineDetectorPrefab;
    private GameObject lineDetector;

    ArrayList trailNodes = new ArrayList();
    public GameObject trailNodePrefab;

    //Public array containing the set of possible materials for the blip.
    public Material[] palette;

    public AudioClip startSound;
    public AudioClip jumpSound;
    public AudioClip slideSound;

    Material selectedMaterial;  //Currently selected material from the palette.

    public PlayingField arenaBounds;

    public GameObject scorePrefab;
    Score scoreScript;

    bool blipIsActive;

    public GameObject jumpEmitter;
    UnityEngine.Object JumpParticle;

    public GameObject startEmitter;
    UnityEngine.Object StartParticle;

    public GameObject movementEmitter;
    UnityEngine.Object MovementParticle;

    public GameObject slideEmitter;

    VERTICAL_MODE verticalMoveMode;

    public GameObject game;
    Game gameScript;

    Vector3 collisionStartPoint;
    bool isScrapingBounds;

    // Use this for initialization
    void Start()
    {
        s_InstanceCount++;
        Debug.Log("Start()" + Time.timeSinceLevelLoad);
        print(s_InstanceCount);
        // Each blip owns one score object and one line detector; OnDisable destroys both with it.
        scoreObject = (GameObject)Instantiate(scorePrefab);
        scoreScript = scoreObject.GetComponent<Score>();
        lineDetector = (GameObject)Instantiate(lineDetectorPrefab);
        LineDetector lineDetScript = lineDetector.GetComponent<LineDetector>();
        lineDetScript.SetBlip(this.gameObject);
        // game must be assigned before the first frame after this blip is created, or this line
        // throws.
        gameScript = game.GetComponent<Game>();
    }

    public Score GetScoreScript()
    {
        return scoreScript;
    }

    public void OnDisable()
    {
        Destroy(lineDetector);
        Destroy(scoreObject);
    }


    public void RestartBlip()
    {
        trailTimer = 0;
        // Forgets the nodes without enabling their colliders, unlike StartBlip.
        trailNodes.Clear();
        isJumping = false;
        // A huge value so the first Jump after a restart passes the recharge check at once.
        timeSinceLastJump = 9999999f;

        transform.rotation = Quaternion.identity;

        velocity = new Vector3(horizontalSpeed, 0f, 0f);
    }

    public void StartBlip(Vector3 spawnPosition)
    {
        PickMaterialFromPalette();

        blipIsActive = true;
        gameObject.renderer.enabled = true;
        transform.position = spawnPosition;
        velocity.x = horizontalSpeed;
        velocity.y = 0f;
        audio.clip = startSound;
        audio.Play();
        StartParticle = Instantiate(startEmitter, transform.position, Quaternion.identity);
        Destroy(StartParticle, 0.5f);

        // Nodes laid in the previous run become solid only now, so the blip can crash only into
        // trails of earlier runs, never the one it is laying.
        foreach (GameObject node in trailNodes)
        {
            node.collider.enabled = true;
        }
        trailNodes.Clear();
    }

    void PickMaterialFromPalette()
    {
        // A null palette throws NullReferenceException on this line instead.
        if (palette.Length == 0)
            throw new MissingReferenceException("No materials set in blip.palette!");

        //Generate a random object.
        System.Random rnd = new System.Random();

        //A placeholder material so that we can assign potentially new entries.
        Material newMaterial = null;

        //If the new entry is identical to the existing, we're basically done, so we do-while.
        do
        {
            //Assign a random index from the palette to "i".
            int i = rnd.Next(0, palette.Length);

            //Point the newMaterial variable at the random index in the palette.
            newMaterial = palette[i];
        }
        while (palette.Length > 1 && newMaterial == selectedMaterial);

        // With more than one entry the loop redraws until the pick differs from the last one, so
        // consecutive launches never share a colour; the entries must then not all be the same
        // Material, or the loop never ends.
        selectedMaterial = newMaterial;

        //Actually update the current material and make a more colourful self.
        renderer.material = selectedMaterial;
    }

    public void StopBlip()
    {
        //Stop moving.
        velocity = Vector3.zero;
        ClearMovement();
        gameObject.renderer.enabled = false;
        blipIsActive = false;

    }

    // Update is called once per frame
    void Update()
    {
        // Save the current position for later (particle effects, etc)
        Vector3 currPos = gameObject.transform.position;

        //Do jumping stuff first.
        timeSinceLastJump += Time.deltaTime;
        // Altitude is worked out even while the blip is inactive, ahead of the activity check.
        if (isJumping)
        {
            //If we're jumping, move the blip up and back down along a parabolic curve.

            //This is the angular part of the arc described by the movement - at half the jump
            //the height is maximized.
            jumpTimer += Time.deltaTime;

            //Clamp the jump duration.
            float normalisedT = jumpTimer / jumpDuration;
            // jumpTimer can overshoot jumpDuration by up to one frame; the clamp keeps that last
            // frame at the end of the arc.
            if (normalisedT > 1)
                normalisedT = 1;

            //Height of the parabolic arc at the current point of the jump.
            float jumpHeightModifier = -2.7428f * Mathf.Pow(normalisedT, 2f) +
                                    2.7428f * normalisedT - 0.0528f;

            // Lower z is higher. With jumpStrength 2: at t = 0 and t = 1 the arc gives -0.0528, so
            // z = +0.1056; at t = 0.5 it gives 0.6329, so z = -1.2658.
            currPos.z = defaultAltitude - (jumpHeightModifier*jumpStrength);

            // Reset on every airborne frame, so the recharge interval counts from landing, not
            // take-off.
            timeSinceLastJump = 0;

            //If we've jumped beyond tolerance, reset jump state.
            if (jumpTimer > jumpDuration)
            {
                // The jump ends on the first frame jumpTimer exceeds jumpDuration, about 30 frames
                // for 0.6 s.
                isJumping = false;
            }
        }
        else
        {
            // On the ground the altitude snaps to defaultAltitude, dropping the +0.1056 of the
            // arc's last frame.
            currPos.z = defaultAltitude;
            jumpTimer = 0;
        }
        //Apply the change in altitude resulting from the jump.
        gameObject.transform.position = currPos;

        if (blipIsActive)
        {
            //Apply the vertical movement mode.
            if (verticalMoveMode == VERTICAL_MODE.UP)
            {
                velocity.y = upDownSpeed;
                scoreScript.SetVerticalMultiplierActive(true);
                // One particle object per frame of vertical movement, each destroyed 0.5 s later.
                MovementParticle = Instantiate(movementEmitter, new Vector3(transform.position.x, transform.position.y, 0), Quaternion.identity);
                Destroy(MovementParticle, 0.5f);
            }
            else if (verticalMoveMode == VERTICAL_MODE.DOWN)
            {
                velocity.y = -upDownSpeed;
                scoreScript.SetVerticalMultiplierActive(true);
                MovementParticle = Instantiate(movementEmitter, new Vector3(transform.position.x, transform.position.y, 0), Quaternion.identity);
                Destroy(MovementParticle, 0.5f);
            }
            else
            {
                // NONE leaves velocity.y as it is; only ClearMovement stops a vertical drift.
                scoreScript.SetVerticalMultiplierActive(false);
            }

            //Move the body.
            gameObject.transform.Translate(velocity * Time.deltaTime);

            //Bounds checking.

            if (gameObject.transform.position.y > arenaBounds.boundsUp && !isScrapingBounds)
            {
                // Clamps to the bound and stops vertical speed; the mode stays, so UP sets the
                // speed again next frame and is clamped again.
                gameObject.transform.position = new Vector3(gameObject.transform.position.x, arenaBounds.boundsUp, gameObject.transform.position.z);
                velocity.y = 0;
            }

            if (gameObject.transform.position.y < arenaBounds.boundsDown && !isScrapingBounds)
            {
                gameObject.transform.position = new Vector3(gameObject.transform.position.x, arenaBounds.boundsDown, gameObject.transform.position.z);
                velocity.y = 0;
            }

            // This method leaves blipIsActive as it is, so the check repeats on every frame the
            // blip stays past the bound.
            if (gameObject.transform.position.x >= arenaBounds.boundsRight)
            {
                gameObject.renderer.enabled = false;
                gameScript.SwitchToAiming();
            }

            //Draw the trail by instantiating repeatedly.
            trailTimer += Time.deltaTime;
            // A node is laid on the first frame past trailInterval and the timer restarts at zero,
            // dropping the excess, so at 0.02 s a frame nodes come every 5 or 6 frames.
            if (trailTimer > trailInterval)
            {
                CreateNode();
                trailTimer = 0;
            }


        }
    }
    public void SetVerticalMoveMode(VERTICAL_MODE moveMode)
    {
        verticalMoveMode = moveMode;
    }

    public VERTICAL_MODE GetVerticalMoveMode()
    {
        return verticalMoveMode;
    }

    public void ClearMovement()
    {
        velocity.y = 0;
        verticalMoveMode = VERTICAL_MODE.NONE;
    }


    public void CreateNode()
    {
        GameObject node = (GameObject)Instantiate(trailNodePrefab);
        // Takes the blip's full position, jump altitude included.
        node.transform.position = gameObject.transform.position;
        if (nodesInheritRotation)
        {
            node.transform.rotation = gameObject.transform.rotation;
        }

        trailNodes.Add(node);
        scoreScript.AddBlockScore();
        // The node shares the blip's Material instance, the one picked at launch.
        node.renderer.material = selectedMaterial;

        gameScript.RegisterTrailNode(node);
    }

    void OnTriggerEnter(Collider collider)
    {
        // Any trigger the blip enters counts as a trail hit; the collider is not checked.
        gameScript.BlipCollidedWithTrail();
    }

    public void Jump()
    {
        // A press before the recharge has elapsed is ignored, with no sound or particle.
        if (timeSinceLastJump >= jumpRechargeInterval)
        {
            isJumping = true;
            jumpTimer = 0;
            timeSinceLastJump = 0;
            audio.clip = jumpSound;
            audio.Play();
            JumpParticle = Instantiate(jumpEmitter, new Vector3(transform.position.x, transform.position.y, -1), Quaternion.identity);
            Destroy(JumpParticle, 0.5f);
        }
    }

    //return the new altitude of the ball.

    public float GetJumpAlt(float x)
    {
        float y = 0;

        // x = 0 gives 2.0943 and x = 0.5 gives 2.6657; the result drops below zero, and is clamped
        // to 0, only outside about -0.58 to 1.58.
        y = -2.2857142857142857142857142857143f * Mathf.Pow(x, 2) + 2 + 2.2857142857142857142857142857143f * x + 0.094285714285714285714285714285714f;

        if (y < 0)
        {
            y = 0;
        }

        Debug.Log(y);

        return y;
    }

}
