/*
 * Spins this object about its z axis at speed times 15 degrees per second, independent of frame
 * rate; for example, speed 2 gives 30 degrees per second.
 */
using UnityEngine;

using System.Collections;

public class MainMenuNebulaAnim : MonoBehaviour {

    public float speed;

	void FixedUpdate () {
        transform.localEulerAngles += Vector3.forward * speed * 15* Time.fixedDeltaTime;
	
	}

    void OnEnable()
    {

    }

    IEnumerator Anim()
    {
        while (true)
        {
            yield return null;
			
        }
    }
}
