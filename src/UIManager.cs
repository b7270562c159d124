/*
 * A singleton UI front that forwards panel and modal window calls to the PanelsManager and
 * ModalWindowsManager on its own GameObject, fetched in Awake. Start finds the fade image and
 * subscribes MessageKit handlers for turn state, game over and processing start and end. OnDestroy
 * removes the same handlers. In the menu scene, Start also shows MainMenu and hides ad banners.
 * Turn-state messages open the Actions or TradeOutpost window only on a turn whose current player
 * is neither AI nor a network player.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UI.ModalWindows;
using Prime31.MessageKit;
using Ad;

public class UIManager : Singleton<UIManager>
{
    protected PanelsManager panelsManager;
    protected ModalWindowsManager modalWindowsManager;

    public Sprite EmptStackTileTemplate;
    public CanvasScaler[] CanvasesOnScene;
    /// <summary>
    /// The field is static so _ShowFade and _HideFade need no instance. It holds the image found by
    /// the latest UIManager Start and is null before any Start runs.
    /// </summary>
    protected static Image _fadeGameObject;

    protected override void Awake()
    {
        base.Awake();
        panelsManager = GetComponent<PanelsManager>();
        modalWindowsManager = GetComponent<ModalWindowsManager>();
    }

    protected override void Start()
    {
        // An object tagged FadeUI with an Image must be active in the scene when Start runs.
        _fadeGameObject = GameObject.FindWithTag("FadeUI").GetComponent<Image>();

        // Each handler added here is removed in OnDestroy with the same method, so no handler
        // outlives this object.
        MessageKit<TurnState>.addObserver(MessageTypes.OnTurnStateChanged, _InstanceOnOnTurnStateChanged);
        MessageKit.addObserver(MessageTypes.OnGameOver, _InstanceOnOnGameOver);
        MessageKit.addObserver(MessageTypes.OnProcessingStart, _ShowProcessingWindow);
        MessageKit.addObserver(MessageTypes.OnProcessingEnds, _HideProcessingWindow);

        if(SceneManager.GetActiveScene().name == Scenes.MENU)
        {
            // MainMenu must be registered with PanelsManager by this point, or the lookup throws.
            panelsManager.ShowPanel(PanelType.MainMenu, 0);
            AdManager.HideBanners();
        }
        else if (SceneManager.GetActiveScene().name == Scenes.GAME)
        {
        }
    }

    private void OnDestroy()
    {
        MessageKit<TurnState>.removeObserver(MessageTypes.OnTurnStateChanged, _InstanceOnOnTurnStateChanged);
        MessageKit.removeObserver(MessageTypes.OnGameOver, _InstanceOnOnGameOver);
        MessageKit.removeObserver(MessageTypes.OnProcessingStart, _ShowProcessingWindow);
        MessageKit.removeObserver(MessageTypes.OnProcessingEnds, _HideProcessingWindow);
    }

    public void _ShowPanel(PanelType panelType)
    {
        panelsManager.ShowPanel(panelType, 0f);
    }
    public void _SwitchPanelTo(PanelType panelType)
    {
        panelsManager.SwitchPanelTo(panelType);
    }
    public void _HidePanel(PanelType panelType)
    {
        panelsManager.HidePanel(panelType);
    }
    public void _AddNewPanelView(PanelView panelView)
    {
        panelsManager.AddNewPanelView(panelView);
    }
    public void _SwitchToPreviousPanelView()
    {
        // This steps back once through the panel history and does nothing when the history is
        // empty.
        panelsManager.SwitchToLastUsedPanel();
    }

    public void _AddNewModalWindow(ModalWindowView modalWindow)
    {
        modalWindowsManager.AddNewModalWindow(modalWindow);
    }

    public void _ShowModalWindow(ModalWindowType modalWindowType, int value = 0)
    {
        modalWindowsManager.ShowModalWindow(modalWindowType, value);
    }

    public void _ShowConfirmationWindow(IConfirmation confirmationObject, string title,
        string description, string buttonText)
    {
        modalWindowsManager.ShowConfirmationWindow(confirmationObject, title, description, buttonText);
    }

    public void _ShowMessageWindow(string message)
    {
        // The as cast yields null for a missing window or one of another type, and then the
        // message is dropped without showing anything.
        var window = modalWindowsManager.GetModalWindow(ModalWindowType.Information) as InformationModalWindowView;
        if (window != null)
        {
            window.text.text = message;
            window.Show();
        }
    }

    public void _ShowProcessingWindow()
    {
        modalWindowsManager.ShowModalWindow(ModalWindowType.Processing);
    }

    public void _HideProcessingWindow()
    {
        modalWindowsManager.HideModalWindow(ModalWindowType.Processing);
    }

    public void _HideModalWindow(ModalWindowType modalWindowType)
    {
        modalWindowsManager.HideModalWindow(modalWindowType);
    }

    public ModalWindowView _GetModalWindow(ModalWindowType modalWindowType)
    {
        return modalWindowsManager.GetModalWindow(modalWindowType);
    }

    public void ShowCurrentPanelOrDefault()
    {
        // MainMenu is shown only when no panel has been made current yet.
        if (!panelsManager.GetCurrentPanelType().HasValue)
        {
            _ShowPanel(PanelType.MainMenu);
        }
    }

    protected void _InstanceOnOnGameOver()
    {
    }

    protected void _InstanceOnOnTurnStateChanged(TurnState state)
    {
        // Turns of AI or network players leave the windows untouched.
        if (Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.IsAi || Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.IsNetworkPlayer)
        {
            return;
        }

        // Action opens Actions and TradeOutpost opens TradeOutpost, each without hiding the other
        // window. Any other state hides both.
        if (state == TurnState.Action)
        {
            _ShowModalWindow(ModalWindowType.Actions);
        }
        else if (state == TurnState.TradeOutpost)
        {
            _ShowModalWindow(ModalWindowType.TradeOutpost);
        }
        else
        {
            _HideModalWindow(ModalWindowType.Actions);
            _HideModalWindow(ModalWindowType.TradeOutpost);
        }
        
    }

    public void LaunchNetworkMatchMaking()
    {
        // An online player gets the Waiting window, and anyone else gets LoginRegister.
        if (GOTNetworkManager.IsOnline)
        {
            _ShowModalWindow(ModalWindowType.Waiting);
        }
        else
        {
            _ShowModalWindow(ModalWindowType.LoginRegister);
        }
    }

    public static void _ShowFade()
    {
        // Needs some UIManager Start to have set the image first.
        _fadeGameObject.enabled = true;
    }

    public static void _HideFade()
    {
        _fadeGameObject.enabled = false;
    }
}
