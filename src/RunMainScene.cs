using UnityEngine;

public class RunMainScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
        audio.Play();
	}
	
	// Update is called once per frame
	void Update () {
	
	    if (Input.GetKeyDown(KeyCode.Space))
        {
            // Loads the scene at build index 1.
            Application.LoadLevel(1);
        }
	}
}
