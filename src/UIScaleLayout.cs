/*
 * Sizes this RectTransform once, at Start, to a per-child width and/or height times the number of
 * active children. For example, 3 active children at 120 give 360. Children toggled later do not
 * resize it.
 */
using UnityEngine;

public class UIScaleLayout : MonoBehaviour
{
	
	public bool SetWidth;
	public float WidthPeerChild;
	public bool SetHeight;
	public float HeightPeerChild;

	RectTransform RectTransform;

	
	void Start () {
		RectTransform = GetComponent<RectTransform>();

		Vector2 sizeDelta = RectTransform.sizeDelta;
		if (SetWidth){
			sizeDelta.x = WidthPeerChild*ActiveChildCount();}
		if (SetHeight)
		{
			sizeDelta.y = HeightPeerChild*ActiveChildCount();}
		RectTransform.sizeDelta = new Vector2(sizeDelta.x,sizeDelta.y);
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	}


    private int ActiveChildCount()
    {
		int ret = 0;
		foreach (Transform child in transform)
		{
            if (child.gameObject.activeSelf)
           ret++;
        }
	    return ret;

    }



}
