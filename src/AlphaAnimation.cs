/*
 * Fades a sprite's alpha between From and To in a ping-pong tween, one cycle at a time, with a
 * random pause of up to MaxDelayTime seconds before each cycle. At the start of each cycle it also
 * triggers the RotateEveryLoop, SortingLayerOrderRandomizer, ScaleSwitcher and SlightMove
 * components on the same object, when present. These effects are handed LoopTime so they stay in
 * step with the fade. When a cycle's tween completes, it schedules the next StartAnimation through
 * Invoke.
 */
using System;
using UnityEngine;

using Prime31.ZestKit;

public class AlphaAnimation : MonoBehaviour
{
	public float From;
	public float To = 1;
	public float LoopTime = 10f;
	
	public float MaxDelayTime = 5f;

	public EaseType easeType;

	private float currentAlphaValue;

	private SpriteRenderer spriteRenderer;

	public Color ElementColor
	{
		get { return elementColor; }
		set { elementColor = value; }
	}

	private RotateEveryLoop rotateEveryLoopScript;
	private SortingLayerOrderRandomizer sortingLayerOrderRandomizerScript;
	private ScaleSwitcher scaleSwitcherScript;
	private SlightMove slightMoveScript;

	Color elementColor;

	void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();

		rotateEveryLoopScript = GetComponent<RotateEveryLoop>();
		sortingLayerOrderRandomizerScript = GetComponent<SortingLayerOrderRandomizer>();
		scaleSwitcherScript = GetComponent<ScaleSwitcher>();
		slightMoveScript = GetComponent<SlightMove>();
	}

	void OnEnable()
	{
		// Waits a random 0 to MaxDelayTime seconds before the first cycle.
		Invoke("StartAnimation", UnityEngine.Random.Range(0, MaxDelayTime));
	}

	void OnDisable()
	{
		// The pending start and the running cycle end with the object; OnEnable begins anew.
		CancelInvoke("StartAnimation");
		ZestKit.instance.stopAllTweensWithTarget(spriteRenderer);
	}

	void StartAnimation()
	{
		// Clears any other pending call, so two schedules never start overlapping cycles.
		CancelInvoke("StartAnimation");

		// Returning here schedules no next cycle, so the loop stops until OnEnable runs again. The
		// object must have a parent.
		if (!this.transform.parent.gameObject.activeSelf)
		{
			return;
		}

		if (rotateEveryLoopScript)
		{
			rotateEveryLoopScript.Rotate();
		}

		if (sortingLayerOrderRandomizerScript)
		{
			sortingLayerOrderRandomizerScript.Randomize();
		}

		if (scaleSwitcherScript)
		{
			scaleSwitcherScript.Execute(LoopTime);
		}

		if (slightMoveScript)
		{
			slightMoveScript.Move(LoopTime);
		}

		var color = spriteRenderer.color;

		var fromColor = new Color(1, 1, 1,From);

		// Either branch ends with the sprite's current RGB at alpha From. If the colour already
		// equals white at From, the two are the same.
		if (fromColor != color)
		{
			fromColor = new Color(color.r, color.g, color.b, From);
		}

		var toColor = new Color(color.r, color.g, color.b, To);

		PropertyTweens.colorPropertyTo(spriteRenderer, "color", fromColor, toColor, LoopTime / 2.1f).stop();
	
		// Each leg lasts LoopTime / 2.1, e.g. 10 / 2.1 ≈ 4.76 s. The completion handler queues the
		// next cycle after a fresh random pause.
		PropertyTweens.colorPropertyTo(spriteRenderer, "color", fromColor, toColor, LoopTime / 2.1f).setLoops(LoopType.PingPong).setEaseType(easeType).setCompletionHandler(onAnimationComplete).start();
	}

	void onAnimationComplete(ITween<Color> obj)
	{
		Invoke("StartAnimation", UnityEngine.Random.Range(0, MaxDelayTime));
	}
}
