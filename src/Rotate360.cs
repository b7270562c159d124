using UnityEngine;

using Prime31.ZestKit;

public class Rotate360 : MonoBehaviour
{
	public float time;

	void OnEnable()
	{
		Rotate(null);
	}

	/// <summary>
	/// The chain stops with the object, so enabling it again starts a single one.
	/// </summary>
	void OnDisable()
	{
		ZestKit.instance.stopAllTweensWithTarget(this.transform);
	}
	/// <summary>
	/// Turns 90 degrees per quarter of time and chains itself, so one full turn takes time seconds
	/// and never ends.
	/// </summary>
	void Rotate(ITween<Vector3> obj)
	{
		this.transform.ZKlocalEulersTo(
			new Vector3(
					this.transform.localEulerAngles.x,
					this.transform.localEulerAngles.y,
					this.transform.localEulerAngles.z + 90),
			 time/4)
			 .setEaseType(EaseType.Linear)
			  .setCompletionHandler(Rotate)
			 .start();
	}
}
