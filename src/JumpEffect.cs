using UnityEngine;

/// <summary>
/// Only holds a scale value. Both callbacks here are empty.
/// </summary>
public class JumpEffect : MonoBehaviour {
	
	public float scale;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{	
	}
}
