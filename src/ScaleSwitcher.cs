/*
 * Sets the transform's scale in one of two ways. With scaleFromTo set, Execute tweens it uniformly
 * from from to to. RadomizeScale instead picks random X and Y values from the two lists.
 */
using System;
using UnityEngine;

using System.Collections.Generic;

using Prime31.ZestKit;
public class ScaleSwitcher : MonoBehaviour
{
	public float from = -1;
	public float to = -1;

	public bool randomizeScale;
	public bool scaleFromTo;

	public EaseType scaleFromToEaseType;

	public List<float> XScalesList;
	public List<float> YScalesList;

	public void Execute(float time = 0)
	{
		if (scaleFromTo)
		{
			ScaleFromTo(time);
		}
	}

	public void RadomizeScale()
	{
		Vector3 scale = this.transform.localScale;

		// An empty list leaves that axis unchanged. The int overload of Random.Range excludes
		// Count, so every drawn index is valid.
		if (XScalesList.Count > 0)
		{
			int randomValueX = UnityEngine.Random.Range(0, XScalesList.Count);

			scale.x = XScalesList[randomValueX];
		}

		if (YScalesList.Count > 0)
		{
			int randomValueY = UnityEngine.Random.Range(0, YScalesList.Count);

			scale.y = YScalesList[randomValueY];
		}

		this.transform.localScale = scale;
	}

	public void ScaleFromTo(float time)
	{
		if (!this.transform.parent.gameObject.activeSelf)
		{
			return;
		}

		// Snaps to from first so each call restarts from the same size. The tween takes half of
		// time, e.g. 5 s for a LoopTime of 10.
		this.transform.localScale = new Vector3(from, from, from);
		this.transform.ZKlocalScaleTo(new Vector3(to, to, to), time/2).setEaseType(scaleFromToEaseType).start();
	}
}
