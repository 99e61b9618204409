/*
 * Marks where the blip will spawn. While active, it grows by transformScale per second, sits at
 * paddlePos and launches play once respawnTimeLimit seconds pass. StartMarker resets the timer and
 * the scale, and StopMarker hides it.
 */
using UnityEngine;

public class RespawnMarker : MonoBehaviour {

	public Vector3 paddlePos;
    public Game game;
	float timer = 0;
	public float respawnTimeLimit;
	public float paddleSpeed;
	Vector3 initialScale;
	public Vector3 transformScale;
    public int markerNumber;
    private static int nextMarkerNumber;

	bool markerActive = false;


	// Use this for initialization
	void Start () {
		initialScale = this.gameObject.transform.localScale;
        markerNumber = nextMarkerNumber++;
    }
	
	// Update is called once per frame
	void Update ()
    {
	    if (markerActive)
        {
		    timer += Time.deltaTime;
		    this.gameObject.transform.localScale += transformScale * Time.deltaTime;
		    this.transform.position = paddlePos;

		    if (timer >= respawnTimeLimit)
            {
					// This call stops the marker through Game, so it fires only once per
					// countdown.
					game.GetComponent<Game>().SwitchToPlaying ();
		    }
	    }

    }

    public void PaddleUp()
    {
        // The limit is checked before the move, so y can overshoot it by one step: with a speed of
        // 5 and a frame of 0.02 s, 6.15 becomes 6.25.
        if (this.paddlePos.y <= 6.2)
        {
            this.paddlePos.y += paddleSpeed * Time.deltaTime;
        }
    }

    public void PaddleDown()
    {
        if (this.paddlePos.y >= -5.5)
        {
            this.paddlePos.y -= paddleSpeed * Time.deltaTime;
        }
    }

	public void StartMarker()
	{
		markerActive = true;
		this.gameObject.renderer.enabled = true;
		timer = 0f;
		gameObject.transform.localScale = initialScale;
	}

	public void StopMarker()
	{
		markerActive = false;
		this.gameObject.renderer.enabled = false;
	}
    
}
