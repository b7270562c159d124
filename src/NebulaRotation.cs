/*
 * Spins the object around its local z axis. Lerp(z, z + 2, t) gives z + 2t for t up to 1, so it
 * turns about 2 degrees per second; at 60 fps that is about 0.033 degrees a frame.
 */
using UnityEngine;

public class NebulaRotation : MonoBehaviour
{
	void Update()
	{
		Vector3 euler = transform.localEulerAngles;
		euler.z = Mathf.Lerp(euler.z, euler.z + 2f, Time.deltaTime);
		transform.localEulerAngles = euler;
	}
}
