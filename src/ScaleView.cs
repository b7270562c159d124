/*
 * Caches the CanvasScaler on this object when it wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScaleView : MonoBehaviour {

	CanvasScaler _canvas;

	// Use this for initialization
	void Awake () {
		_canvas = GetComponent<CanvasScaler>();
	}
	


	void SetScale()
	{
	}

}
