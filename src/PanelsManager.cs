/*
 * Keeps a registry of PanelView by PanelType and a single PanelViewHolder for the current panel.
 * It also keeps a history stack of the panel types that were left. ShowPanel pushes the current
 * type, makes the new panel current and fades its CanvasGroup alpha in with ZestKit. HidePanel
 * fades a panel out and queues it in oldPanels. After fadeTime, SetOldPanelsInactive calls Hide on
 * each queued panel that has not become current again. The SwitchPanel overloads change panels at
 * once with no tween. Awake must run before any show, hide or switch, because history and
 * oldPanels are created there.
 */
using System.Collections;
using System.Collections.Generic;
using Prime31.ZestKit;
using UnityEngine;

public class PanelsManager : ExtendedMonoBehaviour
{
    /// <summary>
    /// One holder object is reused, and its fields are overwritten on each change of panel.
    /// </summary>
    protected PanelViewHolder currentPanelView;
    protected List<PanelView> oldPanels;

    private Dictionary<PanelType, PanelView> panelsView;
    public Dictionary<PanelType, PanelView> PanelsView
    {
        get
        {
            // The dictionary is created on first access, so panels can register before or after
            // Awake.
            return panelsView ?? (panelsView = new Dictionary<PanelType, PanelView>());
        }
    }

    private Stack<PanelType> history;

    protected override void Awake()
    {
        base.Awake();

        oldPanels = new List<PanelView>();
        history = new Stack<PanelType>();
    }

    public void AddNewPanelView(PanelView panelView)
    {
        // A second panel of the same PanelType throws ArgumentException.
        PanelsView.Add(panelView.PanelType, panelView);
    }

    /// <summary>
    /// The same 0.05 s is used as the fade-out length, the fade-in length, the fade-in delay after
    /// a hide and the Invoke timer for deactivation.
    /// </summary>
    private readonly float fadeTime = 0.05f;
    public void SwitchPanelTo(PanelType panelType)
    {
        // ShowPanel pushes the current panel before switching, so going back can return to it.
        // The fade-in argument is passed on but never read by SwitchPanelsInTime.
        SwitchPanelsInTime(panelType, fadeTime, fadeTime + 0.8f);
    }

    public PanelType? GetCurrentPanelType()
    {
        // This is null until a panel has been shown or switched to.
        if (currentPanelView == null || currentPanelView.PanelView == null)
        {
            return null;
        }

        return currentPanelView.PanelView.PanelType;
    }

    public void ShowPanel(PanelType panelType, float delay = 0)
    {
        // No check against the current panel is made here, so showing the current panel pushes its
        // own type.
        PutPanelViewToHistory();
        SetCurrentPanel(panelType);

        // Alpha is zeroed before the container is activated, so the panel starts invisible and the
        // tween raises it from 0.
        currentPanelView.CanvasGroup.alpha = 0;
        currentPanelView.Container.SetActive(true);
        currentPanelView.CanvasGroup.interactable = true;

        // Unity UI draws later siblings on top, so the new panel renders above the others.
        currentPanelView.PanelView.transform.SetAsLastSibling();

        currentPanelView.CanvasGroup
            .ZKalphaTo(1f, fadeTime)
            .setDelay(delay)
            .start();

        currentPanelView.PanelView.Show();
    }

    public void HidePanel(PanelType panelType)
    {
        PanelView panelView = PanelsView[panelType];
        // A panel that is already non-interactable, at zero alpha and with an inactive container
        // is skipped, so it is not queued twice.
        if (!panelView.CanvasGroup.interactable && panelView.CanvasGroup.alpha == 0f && !panelView.ContainerGameObject.activeSelf)
        {
            return;
        }

        panelView.CanvasGroup.interactable = false;
        panelView.CanvasGroup
            .ZKalphaTo(0f, fadeTime)
            .start();

        oldPanels.Add(panelView);

        // Each hide schedules its own call. The first call to run empties the list, so later calls
        // find nothing to do.
        Invoke("SetOldPanelsInactive", fadeTime);
    }

    private void SwitchPanelsInTime(PanelType panelType, float fadeOutTime, float fadeInTime)
    {
        // Switching to the current panel does nothing and pushes no history.
        if (currentPanelView != null && currentPanelView.PanelView.PanelType == panelType)
        {
            return;
        }
        // The show waits one fade length, so the new panel starts fading in as the old one
        // finishes. For example, from A to B, A fades to 0 over 0–0.05 s and is hidden at 0.05 s,
        // and B fades in over 0.05–0.10 s. With no current panel, the delay is 0.
        float delay = fadeTime;
        if (currentPanelView == null)
        {
            delay = 0f;
        }
        else
        {
            HidePanel(currentPanelView.PanelView.PanelType);
        }

        ShowPanel(panelType, delay);
    }

    private void SetCurrentPanel(PanelType type)
    {
        // The indexer throws KeyNotFoundException for an unregistered type.
        var panelView = PanelsView[type];

        if (currentPanelView == null)
        {
            currentPanelView = new PanelViewHolder();
        }

        currentPanelView.CanvasGroup = panelView.CanvasGroup;
        currentPanelView.Container = panelView.ContainerGameObject;
        currentPanelView.PanelView = panelView;
    }

    private void SetOldPanelsInactive()
    {
        foreach (var panelView in oldPanels)
        {
            // A panel that became current again before the timer fired stays shown. For example,
            // after A→B→A within fadeTime, A is queued but is current, so it is not hidden.
            if (panelView.PanelType != currentPanelView.PanelView.PanelType)
            {
                panelView.Hide();
            }
        }

        oldPanels.Clear();
    }

    /// <summary>
    /// Pushes history, then switches at once, leaving the old panel at alpha 0.5 and
    /// non-interactable. Its container is disabled when the flag is true. A panel must already be
    /// current, since the private overload reads currentPanelView without a null check.
    /// </summary>
    public void SwitchPanel(PanelType canvasGroupType, bool disableContainerOnCurrentCanvas)
    {
        PutPanelViewToHistory();
        SwitchPanel(canvasGroupType, 0.5f, false, disableContainerOnCurrentCanvas);
    }

    private void PutPanelViewToHistory()
    {
        if (currentPanelView != null)
        {
            history.Push(currentPanelView.PanelView.PanelType);
        }
    }

    private void SwitchPanel(PanelType canvasGroupType, float oldCanvasAlpha, bool oldCanvasInteractable, bool disableContainerOnCurrentCanvas)
    {
        currentPanelView.CanvasGroup.interactable = oldCanvasInteractable;
        currentPanelView.Container.SetActive(!disableContainerOnCurrentCanvas);
        currentPanelView.CanvasGroup.alpha = oldCanvasAlpha;

        SetCurrentPanel(canvasGroupType);

        currentPanelView.CanvasGroup.interactable = true;
        currentPanelView.Container.SetActive(true);
        currentPanelView.CanvasGroup.alpha = 1f;

        currentPanelView.PanelView.transform.SetAsLastSibling();
    }

    public void SwitchToPanelByType(PanelType type, bool disableCurrentCanvas)
    {
        SwitchPanel(type, disableCurrentCanvas);
    }

    public void SwitchToLastUsedPanel()
    {
        if (history.Count == 0)
        {
            return;
        }
        // Popped entry is the target; the panel left is not pushed in its place, so back steps
        // consume history.
        PanelType previusPanelType = history.Pop();
        // The depth taken before switching shows whether ShowPanel pushed the panel being left.
        // That extra entry is then popped, so history shrinks by one for each back step. For
        // example, with history [Main, Shop] and current Settings: popping Shop leaves depth 1,
        // ShowPanel pushes Settings to make 2, and the extra pop leaves [Main]. If the popped type
        // is already current, nothing is pushed and nothing extra is popped.
        var depth = history.Count;
        SwitchPanelsInTime(previusPanelType, 0.1f, 0.5f);
        if (history.Count > depth)
        {
            history.Pop();
        }
    }

    /// <summary>
    /// Unlike SwitchPanel, this keeps the old container active, accepts having no current panel and
    /// pushes no history.
    /// </summary>
    private void SwitchPanelWithoutDisablePrevious(PanelType canvasGroupType, float oldCanvasAlpha, bool oldCanvasInteractable)
    {
        if (currentPanelView != null)
        {
            currentPanelView.CanvasGroup.interactable = oldCanvasInteractable;
            currentPanelView.CanvasGroup.alpha = oldCanvasAlpha;
        }

        SetCurrentPanel(canvasGroupType);

        currentPanelView.CanvasGroup.interactable = true;
        currentPanelView.Container.SetActive(true);
        currentPanelView.CanvasGroup.alpha = 1f;

        currentPanelView.PanelView.transform.SetAsLastSibling();
    }
}
