using UnityEngine;

public class TrailNodeScript : MonoBehaviour {

	float age = 0;
	public float lifeTime;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		age += Time.deltaTime;

		// Each node destroys itself after living lifeTime seconds.
		if (age >= lifeTime)
        {
			age = 0;
			Destroy(this.gameObject);
		}
	}
}
