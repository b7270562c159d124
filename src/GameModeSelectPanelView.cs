/*
 * Runs the game-mode selection screen: arrows, drags or buttons move a selection among modes, and
 * Continue launches the chosen mode. Each change animates the mode title, crossfades the mode
 * picture and slides a highlight over the matching button. Entry is gated through one bool
 * message. CanEnterMode either posts it directly for campaign or asks the access configuration,
 * and a one-shot observer reacts to the answer and unsubscribes itself: SetModesIcons on Show,
 * ExecuteGameModeSelection on Continue. Online modes also branch on network state, sending offline
 * players to the login window and keeping this panel open.
 */
using System;
using System.Collections;
using Campaign.Logic;
using UnityEngine;
using UnityEngine.UI;
using Prime31;
using Prime31.MessageKit;
using Prime31.ZestKit;
using Lean;


public class GameModeSelectPanelView : PanelView
{
	// VARS
	private const int _modeCount = 3;
	/// <summary>
	/// Both ids rename shared MessageTypes values. The bool access answer for every mode, not only
	/// the local one, arrives on CanPlayerEnterLocalGameMessage.
	/// </summary>
	private const int CanPlayerEnterLocalGameMessage = MessageTypes.AccessDetermined;
	private const int NetworkChallangesListRecievedMessage = MessageTypes.OnChallangesListRecievied;
	/// <summary>
	/// Last mode passed to SelectGameMode; Continue acts on it, and NextGameMode and
	/// PreviousGameMode step from it.
	/// </summary>
	private GameMode currGameMode;
    public Sprite sprLock;
	public bool campaignEnabled;
	public bool editorOverride;


	// REFS
	public Sprite[] ModesIcons;
    /// <summary>
    /// Two stacked layers used by SwitchImageTo for the crossfade: index 1 ends as the visible mode
    /// picture, and index 0 holds the previous one while it fades out.
    /// </summary>
    public Image[] ModesImages;
    /// <summary>
    /// Index 0 is the campaign button, set in Show; every later index is set by SetModesIcons from
    /// the local-access answer.
    /// </summary>
    public Image[] ModesButtonsImages;
    public Sprite sprSwords;
    /// <summary>
    /// Children must be in GameMode order, because SelectGameMode indexes them by (int)mode for
    /// both the highlight position and the tint.
    /// </summary>
    public RectTransform grdButtons;
	public Image imgSelection;
	public Text txtUsername;
	public Text txtDescription;
	public Text txtGameMode;
	public PanelsManager panelsManager;


	public override void Show()
	{
		campaignEnabled = true;


		base.Show();
        CampaignManager.Init();

        CampaignManager.IsCampaignGame = false;
		// Each Show resets the selection to campaign, so the title and image animations start from
		// whatever was last displayed.
		SelectGameMode(GameMode.Campaign);
		if(GOTNetworkManager.IsOnline){
			txtUsername.text = GOTNetworkManager.PlayerAccount.Remote.TitleInfo.DisplayName;
		}else{
			txtUsername.text = string.Empty;
		}
		// Subscribed before CanEnterMode so that an answer posted during that call still reaches
		// SetModesIcons; showDialog false keeps this check silent.
		MessageKit<bool>.addObserver(CanPlayerEnterLocalGameMessage, SetModesIcons);
		CanEnterMode(GameMode.Local, false);

		if (campaignEnabled)
		{
			ModesButtonsImages[0].sprite = sprSwords;
		}
		else
		{
			ModesButtonsImages[0].sprite = sprLock;
		}
	}

	private void SetModesIcons(bool localGameAllowed)
	{
		// Removes itself on the first answer, so the icons update once per Show.
		MessageKit<bool>.removeObserver(CanPlayerEnterLocalGameMessage, SetModesIcons);
		// Starts at 1 because slot 0 is the campaign button, which Show handles separately.
		for (int i = 1; i < ModesButtonsImages.Length; i++)
		{
			if (localGameAllowed)
			{
				ModesButtonsImages[i].sprite = sprSwords;
			}
			else
			{
				ModesButtonsImages[i].sprite = sprLock;
			}
		}
	}

	private void OnChallangesListRecieved()
	{
		// Only the fetch this mode asked for opens the panel, not every later one.
		MessageKit.removeObserver(NetworkChallangesListRecievedMessage, OnChallangesListRecieved);
		Singleton<UIManager>.Instance._HideProcessingWindow();
		panelsManager.ShowPanel(PanelType.NetworkGameWithFriends, 0f);
		if (!GOTNetworkManager.PlayerAccount.IsFriendsFetched)
		{
			GOTNetworkManager.PlayerAccount.GetFriendList(true, true);
		}
		Hide();
	}

	/// <summary>
	/// Asks whether mode m may be entered. Nothing is returned; the answer is posted, or awaited by
	/// the callers' observers, as a bool on CanPlayerEnterLocalGameMessage. Campaign needs no check
	/// and posts true at once, Online and Matchmaking share the Multiplayer option, and an unknown
	/// mode throws.
	/// </summary>
	private void CanEnterMode(GameMode m, bool showDialog = true)
	{
		switch (m)
		{
			case GameMode.Campaign:
				MessageKit<bool>.post(CanPlayerEnterLocalGameMessage, true);
				break;

			case GameMode.Local:
				Configuration.AccessConfiguration.IsAccessAllowedFor(Configuration.AccessOptionType.AllContent, showDialog);
				break;
			case GameMode.Online:
				Configuration.AccessConfiguration.IsAccessAllowedFor(Configuration.AccessOptionType.Multiplayer, showDialog);
				break;
			case GameMode.Matchmaking:
				Configuration.AccessConfiguration.IsAccessAllowedFor(Configuration.AccessOptionType.Multiplayer, showDialog);
				break;
			default:
				throw new ArgumentOutOfRangeException("m", m, null);
		}
	}

	// SELECTION
	public void NextGameMode()
	{
        // Steps forward through the first _modeCount modes and wraps to Campaign: with _modeCount
        // 3, index 2 goes back to 0.
        if (currGameMode < (GameMode) (_modeCount - 1)) { SelectGameMode(currGameMode + 1) ; return;}
        SelectGameMode(GameMode.Campaign);
	}
	public void PreviousGameMode()
	{
		// Steps back one, or wraps to Online from index 0.
		if (currGameMode > 0) { SelectGameMode(currGameMode - 1) ; return;}
        SelectGameMode(GameMode.Online);
	}
	public void Continue()
	{
		// ExecuteGameModeSelection hears only the next answer. A denied answer does nothing,
		// leaving this panel open.
		MessageKit<bool>.addObserver(CanPlayerEnterLocalGameMessage, ExecuteGameModeSelection);
		CanEnterMode(currGameMode);
	}

	private void ExecuteGameModeSelection(bool allowed)
	{
		MessageKit<bool>.removeObserver(CanPlayerEnterLocalGameMessage, ExecuteGameModeSelection);

		if (!allowed){return;}

		switch (currGameMode)
		{
			case GameMode.Campaign:
				Singleton<UIManager>.Instance._ShowModalWindow(ModalWindowType.CampaignSaveAvailable, 0);
				Hide();
                break;


			case GameMode.Local:
				Singleton<UIManager>.Instance._ShowModalWindow(ModalWindowType.SaveAvailable, 0);
				Hide();
                break;
			case GameMode.Online:
				// If challenges are not yet fetched, the friends panel opens later in
				// OnChallangesListRecieved, behind a processing window. If they are already
				// fetched, it opens at once.
				if (GOTNetworkManager.IsOnline)
				{
					if (!GOTNetworkManager.ChallangeManager.isChallengedFetched)
					{
						MessageKit.addObserver(NetworkChallangesListRecievedMessage, OnChallangesListRecieved);
						Singleton<UIManager>.Instance._ShowProcessingWindow();
						GOTNetworkManager.ChallangeManager.FetchAllChallanges();
					}
					else
					{
						panelsManager.ShowPanel(PanelType.NetworkGameWithFriends, 0f);
                        Hide();
					}
				}
				else
				{
					// Offline: drops any pending challenge-list observer, shows login and returns
					// without Hide, so this panel stays up.
					MessageKit.removeObserver(NetworkChallangesListRecievedMessage, OnChallangesListRecieved);
					Singleton<UIManager>.Instance._ShowModalWindow(ModalWindowType.LoginRegister, 0);
					return;
				}
                break;
			case GameMode.Matchmaking:
				if (GOTNetworkManager.IsOnline)
				{
					panelsManager.ShowPanel(PanelType.MatchmakingGame, 0f);
				}
				else
				{
					Singleton<UIManager>.Instance._ShowModalWindow(ModalWindowType.LoginRegister, 0);
					return;
				}
                Hide();
			break;
		}
	}

	/// <summary>
	/// Overload for callers holding a mode index; the cast does not check the range.
	/// </summary>
	public void SelectGameMode(int id)
	{
		SelectGameMode((GameMode) id);
	}

	public void SelectGameMode(GameMode mode)
	{
		// Stops any running title or image animation first, so two coroutines never write the same
		// text and images at once.
		StopAllCoroutines();
		StartCoroutine(ChangeModeAnim(ModeToString(mode)));
		StartCoroutine(SwitchImageTo(ModesIcons[(int)mode]));
        currGameMode = mode;
		txtDescription.text = GetGameModeDescription(currGameMode);
		// Tweens the highlight over 0.3 s to the button child at the mode's index.
		imgSelection.transform.ZKpositionTo(grdButtons.GetChild((int)currGameMode).position, 0.3f).start();

		// Greys the first _modeCount buttons, then whitens only the selected one.
		for (int i = 0; i < _modeCount; i++)
		{
			grdButtons.GetChild(i).GetChild(0).GetComponent<Image>().color = Color.grey;
		}
		grdButtons.GetChild((int)mode).GetChild(0).GetComponent<Image>().color = Color.white;
	}
	private string ModeToString(GameMode mode)
	{

		switch (mode)
		{
			case GameMode.Campaign:
				return Translate.GetTranslate("CAMPAIGN");
			case GameMode.Local:
				return Translate.GetTranslate("LOCAL_GAME");
			case GameMode.Online:
				return Translate.GetTranslate("NETWORK_GAMES");
			case GameMode.Matchmaking:
				return Translate.GetTranslate("MATCHMAKING");
			default:
				throw new ArgumentOutOfRangeException("mode", mode, null);
		}
	}


	/// <summary>
	/// Unlike ModeToString, an unknown mode gives an empty description instead of an exception.
	/// </summary>
	private string GetGameModeDescription(GameMode mode)
	{
		switch (mode)
		{
			case GameMode.Campaign:
				return Translate.GetTranslate("MODE_SELECT_CAMPAIGN");
			case GameMode.Local:
				return Translate.GetTranslate("MODE_SELECT_LOCAL");
			case GameMode.Online:
				return Translate.GetTranslate("MODE_SELECT_ONLINE_FRIENDS");
			case GameMode.Matchmaking:
				return Translate.GetTranslate("MODE_SELECT_MATCHMAKING");
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// Scrambles the title toward to. Each 20 ms pass has a 29-in-100 chance (Range 0..99 above 70)
	/// to append a random printable ASCII character or drop the last one. It then moves every
	/// overlapping character 10 codes toward its target when more than 10 away, otherwise 1. For
	/// example, 'A' to 'Z' goes 75, 85, 86 … 90 in seven passes. After 16 passes the loop gives up,
	/// and the last line snaps the text to to.
	/// </summary>
	IEnumerator ChangeModeAnim(string to)
	{
		int iterations = 0;
		while (txtGameMode.text != to)
		{
			if (txtGameMode.text.Length < to.Length)
			{
				if (UnityEngine.Random.Range(0, 100) > 70)
				{
					txtGameMode.text += (char)UnityEngine.Random.Range(33, 127);
				}
			}
			else if (txtGameMode.text.Length > to.Length)
			{
				if (UnityEngine.Random.Range(0, 100) > 70)
				{
					txtGameMode.text = txtGameMode.text.Substring(0,txtGameMode.text.Length-1);
				}
			}

			for (int i = 0; i < txtGameMode.text.Length; i++)
			{
				if (i < to.Length)
				{
					if (txtGameMode.text[i]!=to[i])
					{
						if (txtGameMode.text[i] > to[i])
						{
							char[] s = txtGameMode.text.ToCharArray();
							if(txtGameMode.text[i] - to[i] > 10)
							{
								s[i] = (char)(txtGameMode.text[i] - 10);
							}
							else
							{
								s[i] = (char) (txtGameMode.text[i] - 1);
							}
							txtGameMode.text = new string(s);
						}
						else
						{
							char[] s = txtGameMode.text.ToCharArray();
							if(to[i] - txtGameMode.text[i] > 10)
							{
								s[i] = (char)(txtGameMode.text[i] + 10);
							}
							else
							{
								s[i] = (char) (txtGameMode.text[i] + 1);
							}
							txtGameMode.text = new string(s);
						}
					}
				}
			}
			yield return new WaitForSeconds(0.020f);
			iterations++;
			if (iterations>15)
			{
				break;
			}
		}
		txtGameMode.text = to;
	}

	public void OnProfileClicked()
	{
		if (GOTNetworkManager.IsOnline)
		{
			Singleton<UIManager>.Instance._ShowModalWindow(ModalWindowType.EditProfile, 0);

		}
		else
		{
			Singleton<UIManager>.Instance._ShowModalWindow(ModalWindowType.LoginRegister, 0);
		}
	}

	public void OnDrag()
	{

		// Any non-positive horizontal delta, including zero, counts as a step back.
		if (LeanTouch.DragDelta.x > 0)
		{
			NextGameMode();
		}
		else
		{
			PreviousGameMode ();
		}
	}

    /// <summary>
    /// Crossfade: layer 0 takes the outgoing sprite fully opaque and layer 1 the new sprite fully
    /// transparent. Each step then moves 0.02 alpha from one to the other, about 50 steps. The wait
    /// is shorter than a typical frame, so in practice one step runs per frame.
    /// </summary>
    IEnumerator SwitchImageTo(Sprite s)
    {
        ModesImages[0].sprite = ModesImages[1].sprite;
        ModesImages[0].color = Color.white;
        ModesImages[1].sprite = s;
        ModesImages[1].color = new Color(1,1,1,0f);
        while(ModesImages[0].color.a > 0)
        {
            ModesImages[0].color = new Color(1, 1, 1, ModesImages[0].color.a - 0.02f);
            ModesImages[1].color = new Color(1, 1, 1, ModesImages[1].color.a + 0.02f);
			yield return new WaitForSeconds(0.0051f);
        }
        yield return new WaitForSeconds(0.01f);
    }
}
