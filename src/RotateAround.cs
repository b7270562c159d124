using UnityEngine;

public class RotateAround : MonoBehaviour {

    public Transform point;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Turns 200 degrees per second around the point's Z axis; point must be assigned or this
        // throws every frame.
        transform.RotateAround(point.position, Vector3.forward, 200 * Time.deltaTime);
	}
}
