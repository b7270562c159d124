/*
 * Drives the instruction banner. Its two texts come from translation keys chosen by turn state, by
 * the chosen action or by the emissary return step. AI and network turns always show a wait
 * message instead. OnReturnEmissaries shows the continue button, and OnContinuePressed hides the
 * fight window and the button, then switches the turn from ReturnEmissaries to CountScore.
 * Observers added in Start are removed in OnDestroy.
 */
using Prime31.MessageKit;
using UnityEngine;
using UnityEngine.UI;
using UI.ModalWindows.CloseArea;

public class TurnStageView : MonoBehaviour
{
    public Text primary;
    public Text secondary;

    public static TurnStageView Instance;

    public GameObject goContinueButton;

    public CloseAreaFightView fightViewWindow;

    public GameObject Container;


    void Start()
    {
        // Instance is the last TurnStageView to start; the observers go with the view.
        Instance = this;
        MessageKit<TurnState>.addObserver(MessageTypes.OnTurnStateChanged, InstanceOnOnTurnStateChanged);
        MessageKit.addObserver(MessageTypes.OnActionNewEmissaryCanceled, OnActioNNewEmissaryCanceled);
        MessageKit.addObserver(MessageTypes.OnShowEmissariesToReturn, OnReturnEmissaries);
        
    }

    void OnDestroy()
    {
        MessageKit<TurnState>.removeObserver(MessageTypes.OnTurnStateChanged, InstanceOnOnTurnStateChanged);
        MessageKit.removeObserver(MessageTypes.OnActionNewEmissaryCanceled, OnActioNNewEmissaryCanceled);
        MessageKit.removeObserver(MessageTypes.OnShowEmissariesToReturn, OnReturnEmissaries);
    }

    private void InstanceOnOnTurnStateChanged(TurnState state)
    {
        // The container is shown first. Only the Action state with the Emissary exclude hides it
        // again.
        Container.SetActive(true);
        if (GameWorkflow.Instance.CurrentPlayerTurn.IsAi)
        {
            primary.text = Translate.GetTranslate("WAIT");
            secondary.text = Translate.GetTranslate("AIPLAYERMOVING");
            return;
        }

        if (GameWorkflow.Instance.CurrentPlayerTurn.IsNetworkPlayer)
        {
            primary.text = Translate.GetTranslate("WAIT");
            secondary.text = Translate.GetTranslate("OTHERPLAYERMOVING");
            return;
        }

        // States without a case keep the previous texts.
        switch (state)
        {
            case TurnState.AddTileToBoard:
                primary.text = Translate.GetTranslate("PLACETILE");
                secondary.text = Translate.GetTranslate("SELECTANDPLACE");
                break;
            case TurnState.Action:
                primary.text = Translate.GetTranslate("SELECTACTION");
                secondary.text = string.Empty;

                if (GameWorkflow.Excludes.Contains(ExcludeType.Emissary))
                {
                    Container.SetActive(false);
                }
                
                break;
            case TurnState.TradeOutpost:
                primary.text = Translate.GetTranslate("SELECTACTION");
                secondary.text = Translate.GetTranslate("SELECTUPGRADE");
                break;
        }
    }

    /// <summary>
    /// primary is PLACEUNIT except for Teleport, which overrides both texts. Unlisted actions keep
    /// the previous secondary text.
    /// </summary>
    public void OnActionChosen(ActionType type)
    {
        Container.SetActive(true);
        primary.text = Translate.GetTranslate("PLACEUNIT");
        switch (type)
        {
            case ActionType.PutEmissary:
                secondary.text = Translate.GetTranslate("LOCATIONEMISSARY");
                break;
            case ActionType.UpgradeEmissaryToResearchStation:
                secondary.text = Translate.GetTranslate("SELECTUPGRADE");
                break;
            case ActionType.UpgradeResearchStationToSpaceStatcion:
                secondary.text = Translate.GetTranslate("SELECTUPGRADE");
                break;
            case ActionType.Teleport:
                primary.text = Translate.GetTranslate("TELEPORT");
                secondary.text = Translate.GetTranslate("SELECTTELEPORT");
                break;
        }
    }

    /// <summary>
    /// Cancelling goes back through the Action-state text, including the AI and network checks.
    /// </summary>
    private void OnActioNNewEmissaryCanceled()
    {
        InstanceOnOnTurnStateChanged(TurnState.Action);
    }

    public void OnReturnEmissaries()
    {
        Container.SetActive(true);
        primary.text = Translate.GetTranslate("RETURNEMISSARIES");
        secondary.text = Translate.GetTranslate("AREAFIGHT_EMISSARY_RETURN_TITLE");

        goContinueButton.SetActive(true);
    }

    public void OnContinuePressed()
    {
        fightViewWindow.Hide();
        goContinueButton.SetActive(false);
        GameWorkflow.SwitchToNextState(TurnState.ReturnEmissaries, TurnState.CountScore);
    }
}
