/*
 * Turns the object about its local forward axis by rotateValue degrees, in a direction chosen at
 * random on each call.
 */
using UnityEngine;

public class RotateEveryLoop : MonoBehaviour
{
	public float rotateValue = 120f;

	public void Rotate()
	{
		int getRandomValue = UnityEngine.Random.Range(-1.0f, 1.0f) > 0 ? 1 : -1;

		this.transform.Rotate(Vector3.forward, getRandomValue * rotateValue);
	}
}
