/*
 * Shows a HUD counter for one resource type of the player whose turn it is, as "current / max"
 * text, tinted in that player's color, with the player's own icon for the emissary type. It
 * redraws on MessageKit messages for a new player's turn, for the CountScore turn state and for a
 * clear message; observers are added in OnEnable and removed in OnDisable so a disabled view gets
 * no updates. Tap-and-hold opens an information window with the current emissary counts.
 */
using Tools;
using UnityEngine;
using UnityEngine.UI;

using Prime31.MessageKit;

// ReSharper disable once CheckNamespace
public class ResourcesView : MonoBehaviour, ITapAndHoldTrigger
{
    public ResourcesType type;
    public Text text;
    public Image ResourceImage;
    public Image ResourceImageBackground;

    private void Awake()
    {
    }

	private void OnEnable()
	{
		// Each observer added here is removed in OnDisable with the same handler.
		MessageKit<TurnState>.addObserver(MessageTypes.OnTurnStateChanged, InstanceOnOnTurnStateChanged);
		MessageKit<Player>.addObserver(MessageTypes.OnNextPlayerTurn, InstanceOnOnNextPlayerTurn);
        MessageKit.addObserver(MessageTypes.OnClearLevel2, OnClear);
    }

	private void OnDisable()
    {
		MessageKit<TurnState>.removeObserver(MessageTypes.OnTurnStateChanged,InstanceOnOnTurnStateChanged);
		MessageKit<Player>.removeObserver(MessageTypes.OnNextPlayerTurn, InstanceOnOnNextPlayerTurn);
		MessageKit.removeObserver(MessageTypes.OnClearLevel2, OnClear);
	}

    private void Start()
    {
        Refresh();
        if (type == ResourcesType.Emissary)
        {
            ResourceImage.sprite = AddonManager.Instance.emissaryIcon[Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.PlayerId];
        }

        // Applied for every type; only the emissary type also swaps its icon.
        ResourceImage.color = Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.Color;


    }

    void InstanceOnOnNextPlayerTurn(Player currentPlayer)
    {
        if (type == ResourcesType.Emissary)
        {
            ResourceImage.sprite = AddonManager.Instance.emissaryIcon[currentPlayer.PlayerId];
        }

        ResourceImage.color = currentPlayer.Color;

        // The background image is optional and tinted only when assigned.
        if (ResourceImageBackground != null)
        {
            ResourceImageBackground.color = currentPlayer.Color;
        }

        Refresh();
    }

    void InstanceOnOnTurnStateChanged(TurnState state)
    {
        // All other turn states leave the counter unchanged.
        if (state == TurnState.CountScore)
        {
            Refresh();
        }
    }

	void Refresh()
	{
		// Types other than these three leave the text as it was.
		if (type == ResourcesType.Emissary)
		{
			text.text = Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.GetAvailableEmissary + " / " + Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.MaxEmissaries;
		}

		else if (type == ResourcesType.ResearchStation)
		{
			text.text = Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.CurrentResearchStation + " / " + Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.MaxResearchStation;
		}
		else if (type == ResourcesType.SpaceStation)
		{
			text.text = Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.CurrentSpaceStation + " / " + Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.MaxSpaceStation;
		}

	}

    public virtual void Action()
    {
    }

    public void ShowInformationWindow()
    {
        var modalWindow = Singleton<UIManager>.Instance._GetModalWindow(ModalWindowType.TapAndHold) as TapAndHoldModalWindow;
        // Always uses the emissary text whatever the type, replacing _X_ with the available count
        // and _Y_ with the maximum.
        var translate = Translate.GetTranslate("INFO_WINDOW_EMISSARY").Replace("_X_", Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.GetAvailableEmissary.ToString()).Replace("_Y_", Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.MaxEmissaries.ToString());
        modalWindow.Show(translate, 0.5f, 0.5f, 0.5f, new Vector2(640, 315));
    }

    public void HideInformationWindow()
    {
      
        Singleton<UIManager>.Instance._HideModalWindow(ModalWindowType.TapAndHold);
    }

    public void ReturnWhenHide()
    {
    }

    void OnClear()
    {
        Refresh();
    }
}
