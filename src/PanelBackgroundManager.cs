/*
 * Chooses the background sprite for this object's Image from how many children of parentTransform
 * are active. It picks the first index in ChildCountForEachBackground that holds that count and
 * applies the sprite at the same index in BackgroundVariants. For example, with counts [2, 3, 4]
 * and three active children, index 1 is used. The image is then resized to the sprite's native
 * size. This runs on both Start and OnEnable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelBackgroundManager : MonoBehaviour
{
    public List<Sprite> BackgroundVariants;
    public List<int> ChildCountForEachBackground;
    public Transform parentTransform;
	
    private void Start ()
    {
        RefreshImage();
    }

    private void OnEnable()
    {
        RefreshImage();
    }

    private void RefreshImage()
    {
        int activeObjectCount = 0;
        foreach (Transform child in parentTransform)
        {
            // activeSelf reads the child's own flag, so a child can be counted even when an
            // ancestor is inactive.
            if (child.gameObject.activeSelf)
                ++activeObjectCount;
        }
        int backgroundIndex = -1;
        for (int index = 0; index < ChildCountForEachBackground.Count; ++index)
        {
            if (ChildCountForEachBackground[index] == activeObjectCount)
            {
                backgroundIndex = index;
                break;
            }
        }
        // With no matching count, the current sprite and size stay as they are.
        if(backgroundIndex == -1)
            return;
        var image = GetComponent<Image>();
        image.sprite = BackgroundVariants[backgroundIndex];
        image.SetNativeSize();
    }
}
