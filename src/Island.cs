using UnityEngine;

public class Island : MonoBehaviour
{
    private Transform transform;

    private static float SpeedRotation = 10f;


	// Use this for initialization
	void Start ()
	{
	    transform = GetComponent<Transform>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	    // Spins about its own up axis at SpeedRotation degrees per second, independent of frame
	    // rate.
	    transform.Rotate(Vector3.up, Time.deltaTime * SpeedRotation);
	}
}
