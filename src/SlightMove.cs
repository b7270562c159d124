/*
 * Swings the object once between two mirrored offsets around the pose it had when enabled. It
 * moves by moveAmountX and moveAmountY and turns by rotateAmountZ. The swing direction is picked
 * at random on each Move call.
 */
using UnityEngine;

using Prime31.ZestKit;

public class SlightMove : MonoBehaviour
{
	public float moveAmountX;
	public float moveAmountY;

	public float rotateAmountZ;

	private float startPosX;
	private float startPosY;
	private float startRotZ;

	public void OnEnable()
	{
		// Captured on enable so that repeated Move calls swing around a fixed centre rather than
		// drifting.
		startPosX = this.transform.localPosition.x;
		startPosY = this.transform.localPosition.y;
		startRotZ = this.transform.localEulerAngles.z;
	}

	public void Move(float time)
	{
		if (!this.transform.parent.gameObject.activeSelf)
		{
			return;
		}

		int r = UnityEngine.Random.Range(-1.0f, 1.0f) > 0? 1 : -1;


		Vector3 v1 = this.transform.localPosition;
		Vector3 v2 = this.transform.localPosition;
		// Jumps to one end, then tweens to the other. For example, startPosX 0, moveAmountX 2 and
		// r 1 start at -1 and head for +1.
		v1.x = startPosX - moveAmountX / 2 * r;
		v1.y = startPosY - moveAmountY / 2 * r;
		v2.x = startPosX + moveAmountX / 2 * r;
		v2.y = startPosY + moveAmountY / 2 * r;

		this.transform.localPosition = v1;



		Vector3 r1 = this.transform.localEulerAngles;
		Vector3 r2 = this.transform.localEulerAngles;
		r1.z = startRotZ - rotateAmountZ / 2 * r;
		r2.z = startRotZ + rotateAmountZ / 2 * r;

		transform.localEulerAngles = r1;


		// The position and rotation tweens, each 0.3 s, run together in one TweenParty built with
		// the cycle time.
		TweenParty tp = new TweenParty(time);
		tp.addTween(this.transform.ZKlocalPositionTo(v2, 0.3f).setEaseType(EaseType.Linear));
		tp.addTween(this.transform.ZKlocalEulersTo(r2, 0.3f).setEaseType(EaseType.Linear));

		tp.setEaseType(EaseType.Linear).start();
	}
}
