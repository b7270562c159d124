/*
 * Shows or hides one tile part's static Container and optional AnimationContainer. It chooses
 * between them from the part's active flag, whether it is in use, the BoardView animated-tiles
 * setting, and whether it sits under the root named UI. Each element registers with the TileEditor
 * above it in Awake and is then driven through SetActive; the animation-status message re-runs the
 * same decision with the stored flag.
 */
using System;
using UnityEngine;
using Prime31.MessageKit;

[ExecuteInEditMode]
public class TileElement : MonoBehaviour
{
    public GameObject Container;
    public GameObject AnimationContainer;
    public TileElementType Type;
    public TileElementAreaType Area;
    bool _active;
    public bool isBeingUsed;
    public bool containerEnabledWhenAnimated = true;

    void Awake()
    {
        // A TileEditor must exist on this object or one of its parents, since GetComponentInParent
        // also searches this object.
        TileEditor tileEditor = transform.GetComponentInParent<TileEditor>();
        tileEditor.AddNewTileElement(this);
        MessageKit.addObserver(MessageTypes.OnAnimateStatusUpdate, OnAnimateStatusUpdate);

        if (Type == TileElementType.CRYSTAL)
        {
            MessageKit<GameBoard.Logic.MoveData>.addObserver(MessageTypes.OnBoardNewMove, OnBoardNewMove);
        }
    }

    void OnBoardNewMove(GameBoard.Logic.MoveData d)
    {
        // Each new board move resets the rotation of the Container's first child, so Container
        // needs at least one child.
        Container.transform.GetChild(0).transform.rotation = Quaternion.identity;
    }

    public void OnBeingUsed()
    {
        isBeingUsed = true;
        ResolveContainersLogic(_active);
    }

    public void SetActive(bool active)
    {
        _active = active;
        ResolveContainersLogic(active);
    }

    public void OnAnimateStatusUpdate()
    {
        ResolveContainersLogic(_active);
    }

    /// <summary>
    /// Example: active false, root named UI, animated tiles on, Container showing, isBeingUsed true
    /// and containerEnabledWhenAnimated false together leave AnimationContainer on and Container
    /// off.
    /// </summary>
    void ResolveContainersLogic(bool active)
    {
        if (active)
        {
            // The animated layout needs an AnimationContainer, a BoardView instance and animated
            // tiles turned on. This branch only ever switches AnimationContainer on, never off.
            if ((AnimationContainer && Singleton<BoardView>.Instance && Singleton<BoardView>.Instance.AnimatedTilesEnabled))
            {
                if (isBeingUsed)
                {
                    AnimationContainer.SetActive(true);
                }
                if (containerEnabledWhenAnimated)
                {
                    Container.SetActive(true);
                }
                else
                {
                    Container.SetActive(false);
                }
            }
            else
            {
                Container.SetActive(true);
                if (AnimationContainer)
                {
                    AnimationContainer.SetActive(false);
                }
            }
        }
        else
        {
            // Elements under the UI root are not hidden when inactive; the code only swaps between
            // the two containers to match the animation setting.
            if (transform.root.name == "UI")
            {
                if (AnimationContainer && Singleton<BoardView>.Instance)
                {
                    if ((Singleton<BoardView>.Instance.AnimatedTilesEnabled))
                    {
                        if (Container.activeSelf)
                        {
                            if (isBeingUsed)
                            {
                                AnimationContainer.SetActive(true);
                            }
                            if (containerEnabledWhenAnimated)
                            {
                                Container.SetActive(true);
                            }
                            else
                            {
                                Container.SetActive(false);
                            }
                        }
                    }
                    else
                    {
                        if (AnimationContainer.activeSelf)
                        {
                            AnimationContainer.SetActive(false);
                            Container.SetActive(true);
                        }

                    }
                }
            }
            else
            {
                // Outside the UI root, an inactive element hides both containers.
                Container.SetActive(false);
                if (AnimationContainer)
                {
                    AnimationContainer.SetActive(false);
                }
            }
        }
    }
}
