/*
 * Main-menu button handlers that mostly ask UIManager to switch panels, with campaign entry
 * initialising CampaignManager first. The class implements IConfirmation so it can pass itself to
 * the Coming soon dialog.
 */
using UnityEngine;

using Ad;
using Campaign.Logic;
using Assets.Scripts.UI;
using UI.ModalWindows;

public class MainWindowView : MonoBehaviour, IConfirmation {

	public void SwitchToPlayerSelect()
	{
        Singleton<UIManager>.Instance._SwitchPanelTo(PanelType.PlayersSelect);
	}

	public void SwitchToCampaign()
	{
        // Init runs on every entry to the campaign, before the panel switch.
        CampaignManager.Init();
		Singleton<UIManager>.Instance._SwitchPanelTo(PanelType.Campaign);
	}

	public void ShowComingSoon()
	{
        var confirmation = Singleton<UIManager>.Instance._GetModalWindow(ModalWindowType.Confirmation) as ConfirmationModalWindowView;
		confirmation.Show(this,"Coming soon","Coming soon","Close");
	}

	public void SwitchToNetworkGame()
	{

	}
    public void SwitchToCustomGameCanvas()
    {
        Singleton<UIManager>.Instance._SwitchPanelTo(PanelType.CustomGame);
    }

	public void SwitchToNetworkGameTypeChose()
	{
        Singleton<UIManager>.Instance._SwitchPanelTo(PanelType.NetworkGame);

	}

	public void SwitchToMainMenu()
	{
        Singleton<UIManager>.Instance._SwitchPanelTo(PanelType.MainMenu);
	}

	/// <summary>
	/// Callbacks from the Coming soon dialog; neither one performs any action.
	/// </summary>
	public void PlayerConfirmed()
	{
		
	}

	public void PlayerCanceled()
	{
		
	}

    public void DisableAds()
    {
        AdManager.DisableAllAds();
    }
}
