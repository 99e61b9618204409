using UnityEngine;

/// <summary>
/// Only stores the four bounds. This class does not read them.
/// </summary>
public class PlayingField : MonoBehaviour {

	public float boundsLeft;
	public float boundsRight;
	public float boundsUp;
	public float boundsDown;


	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
