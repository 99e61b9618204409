/*
 * Follows the blip's position every frame and pays a bonus when its trigger is entered. SetBlip
 * must run before the first Update; BlipScript calls it from Start after creating its Score.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;



public class LineDetector : MonoBehaviour
{
    private GameObject blip;
    private Score scoreScript;
    public float neutralAltitude;
    private float altitudeTolerance=0.005f;

    // Use this for initialization
    void Start()
    {
    }

    public void SetBlip(GameObject blip)
    {
        this.blip = blip;
        scoreScript = blip.GetComponent<BlipScript>().GetScoreScript();
    }

    // Update is called once per frame
    void Update()
    {
        this.gameObject.transform.position = blip.transform.position;
    }
    void OnCollisionEnter( Collision collision )
    {
        Debug.Log("LineDetector OnCollisionEnter");


    }
    void OnTriggerEnter(Collider collider)
    {
        Debug.Log("LineDetector OnTriggerEnter");
        // The slide bonus is paid only when the z is within 0.005 of neutralAltitude. For example,
        // with neutralAltitude 0, z of -0.003 gives a slide bonus and z of -0.5 gives a jump
        // bonus.
        if (Mathf.Abs(this.gameObject.transform.position.z - neutralAltitude) < altitudeTolerance)
        {
            scoreScript.DoSlideBonus(this.gameObject.transform.position);
        }
        else
        {
            scoreScript.DoJumpBonus(this.gameObject.transform.position);
        }
    }
}
