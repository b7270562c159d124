/*
 * Base for full-screen panels. Each panel registers itself with UIManager on Awake, and Show and
 * Hide toggle ContainerGameObject rather than this object. GoBack leaves panel history to
 * UIManager. PanelViewHolder only groups a panel with its canvas group and container.
 */
using Prime31.MessageKit;

using UI.Panels_components;

using UnityEngine;

/// <summary>
/// Base class for main panels / screens 
/// </summary>
public class PanelView : ExtendedMonoBehaviour
{

	public PanelType PanelType;
	public CanvasGroup CanvasGroup;
	public GameObject ContainerGameObject;

	protected override void Awake()
	{
        base.Awake();
		// Subclasses that override Awake must call base.Awake, or the panel is never registered.
		Singleton<UIManager>.Instance._AddNewPanelView(this);
    	
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		
		MessageKit.addObserver(MessageTypes.OnGameStart, OnGameStart);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		
		MessageKit.removeObserver(MessageTypes.OnGameStart, OnGameStart);
	}

	public virtual void GoBack()
	{
        Singleton<UIManager>.Instance._SwitchToPreviousPanelView();
	}

    public virtual void Show()
    {
        ContainerGameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        ContainerGameObject.SetActive(false);
    }

    public void HideAndSwitchToPreviousPanel(bool disableMe)
	{
    }

    public virtual void OnClick()
	{

	}

	void OnGameStart()
	{
	}
}

public class PanelViewHolder
{
	public CanvasGroup CanvasGroup;
	public GameObject Container;
	public PanelView PanelView;
}
