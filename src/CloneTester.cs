/*
 * Copies tileBase into tileDuplicate through Clone on each frame the C key goes down.
 */
using UnityEngine;

public class CloneTester : MonoBehaviour
{
    public TileEditorController tileBase;
    public TileEditorController tileDuplicate;

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.C))
        {
            tileDuplicate.Clone(tileBase);
        }
    }
}
