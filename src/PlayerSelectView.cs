/*
 * Runs the pre-game player selection screen. MessageKit events for avatar, colour, background and
 * inventory are applied to the slot in PlayerSelectItemViewList whose ID matches. Adding a player
 * and starting a game both work in two steps: a one-shot observer is subscribed, a request goes to
 * the access configuration, and the handler unsubscribes itself before acting on the reply.
 * Starting checks that every listed slot has an avatar. Half a second later it builds a
 * GamePlayConfiguration from the slots in list order, adds any ticked DLC, and passes it to
 * GameWorkflow.
 */
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using Prime31.MessageKit;
using UnityEngine;
using UnityEngine.UI;

public class PlayerSelectView : Singleton<PlayerSelectView>
{
    private CanvasGroup _canvasGroup;

    /// <summary>
    /// Player container of slots each containing player settings.
    /// </summary>
    public Transform PlayerGridContainer;

    /// <summary>
    /// Prefab of slot containing player settings.
    /// </summary>
    public Transform PlayerItemViewPrefab;

    public List<PlayerSelectItemView> PlayerSelectItemViewList;

    private bool _startGameInProgress;

    /// <summary>
    /// While true, tapping a DLC entry toggles it; when false, the tap hides this panel and opens
    /// the store instead.
    /// </summary>
    private bool dlcAvailable = true;
    /// <summary>
    /// One toggle per DLC entry, indexed 0 and 1 like dlcImages; Awake sizes it to two, and
    /// DelayedStartGame maps each index to a DLC name.
    /// </summary>
    private bool[] dlcSelected;

    public AvatarPicker avPicker;
    public ColorPicker colPicker;

    /// <summary>
    /// Window that will show in case if there player(s) who has no avatar chosen.
    /// </summary>
    public GameObject popup;

    public GameObject backgroundMinature;

    public Text txtUsername;

    public Image[] dlcImages;
    public Sprite[] tickboxSprites;

    private void Awake()
    {
        dlcSelected = new bool[2];

        _canvasGroup = transform.GetChild(0).GetChild(0).GetComponent<CanvasGroup>();
        MessageKit<int, string>.addObserver(MessageTypes.OnAvatarSelected, OnAvatarSelected);
        MessageKit<int, Color>.addObserver(MessageTypes.OnColorSelected, OnColorSelected);
        MessageKit<string>.addObserver(MessageTypes.OnBackgroundSelected, OnBackgroundSelected);

        MessageKit<GetUserInventoryResult>.addObserver(MessageTypes.OnGetUserInventory, OnPlayerInventoryLoaded);


        // RemoveAt(0) runs twice because the list shifts after the first removal, so together they
        // take out the entries at indices 0 and 1.
        var firstSlot = PlayerSelectItemViewList[0];
        var secondSlot = PlayerSelectItemViewList[1];
        PlayerSelectItemViewList.RemoveAt(0);
        PlayerSelectItemViewList.RemoveAt(0);

        firstSlot.Init();
        secondSlot.Init();
        // Only the second slot gets SwitchControl; ShowAvatarPicker makes the same call when a
        // slot is AI.
        secondSlot.SwitchControl();

        // Both DLC entries stay grey until the inventory result arrives and
        // OnPlayerInventoryLoaded turns them white.
        dlcImages[0].color = Color.gray;
        dlcImages[1].color = Color.gray;
    }

    private void OnPlayerInventoryLoaded(GetUserInventoryResult inventory)
    {
        if (dlcAvailable)
        {
            dlcImages[0].color = Color.white;
            dlcImages[1].color = Color.white;
        }
    }

    /// <summary>
    /// id indexes dlcSelected and dlcImages, so only 0 and 1 are valid. The tickbox in the entry's
    /// first child shows tickboxSprites[1] when selected and tickboxSprites[0] when not.
    /// </summary>
    public void OnDlcSelected(int id)
    {
        if (dlcAvailable)
        {
            dlcSelected[id] = !dlcSelected[id];

            dlcImages[id].transform.GetChild(0).gameObject.GetComponent<Image>().sprite =  dlcSelected[id]
                ? tickboxSprites[1]
                : tickboxSprites[0];
        }
        else
        {
            GetComponent<PanelView>().Hide();
            UIManager.instance._ShowPanel(PanelType.Store);
        }
    }

    /// <summary>
    /// Make slots transparent (while the pop window containing message of error(if it exists) is open.
    /// </summary>
    public void DisableInteractable()
    {
        _canvasGroup.alpha = 0.25f;
        _canvasGroup.interactable = false;
    }

    /// <summary>
    /// Show player related window again.
    /// </summary>
    public void EnableInteractable()
    {
        _canvasGroup.alpha = 1f;
        _canvasGroup.interactable = true;
    }

    public void RemoveSlot(PlayerSelectItemView playerSelectItemView)
    {
        PlayerSelectItemViewList.Remove(playerSelectItemView);
    }

    /// <summary>
    /// Reached through AccessDetermined after EnableNewPlayerItemView. Unsubscribing first means
    /// one request opens at most one slot.
    /// </summary>
    private void EnableNewPlayerAction(bool allowed)
    {
        MessageKit<bool>.removeObserver(MessageTypes.AccessDetermined,
            EnableNewPlayerAction);

        if (!allowed) return;

        //get an empty grid slot on player selection menu
        for (int i = 0; i < 4; i++)
        {
            // A grid child whose first child is inactive counts as empty. The scan stops at the
            // first empty child among the four.
            if (!PlayerGridContainer.GetChild(i).GetChild(0).gameObject.activeSelf)
            {
                //set an existing new slot to be active
                PlayerGridContainer.GetChild(i).gameObject.SetActive(true);

                var newSlot = PlayerGridContainer.GetChild(i).gameObject.GetComponent<PlayerSelectItemView>();
                newSlot.Init();
                newSlot.SwitchControl();

                // Example: if child 1 is empty, it is activated, initialised and switched. Child 2
                // is then activated with its first child hidden and its second child shown, ready
                // for the next player. At i == 3 there is no next child, so nothing more opens.
                if (i != 3) //if current grid position is not the last slot on the menu
                {
                    //open next new slot for new player
                    if (!(i == 2 && PlayerGridContainer.GetChild(3).gameObject.activeSelf))
                    {
                        PlayerGridContainer.GetChild(i + 1).gameObject.SetActive(true);
                    }

                    PlayerGridContainer.GetChild(i + 1).GetChild(0).gameObject.SetActive(false);
                    PlayerGridContainer.GetChild(i + 1).GetChild(1).gameObject.SetActive(true);
                }

                return;
            }
        }
    }

    public void EnableNewPlayerItemView()
    {
        // Subscribing before the request means a reply published during IsAccessAllowedFor is
        // still caught.
        MessageKit<bool>.addObserver(MessageTypes.AccessDetermined, EnableNewPlayerAction);
        Configuration.AccessConfiguration.IsAccessAllowedFor(Configuration.AccessOptionType.AdditionalPlayers, true);
    }

    private void OnBackgroundSelected(string Id)
    {
        // Ignored while the panel's first child is inactive, so selections made elsewhere don't
        // change this screen.
        if (!transform.GetChild(0).gameObject.activeSelf) return;
        backgroundMinature.SetActive(true);

        backgroundMinature.transform.GetChild(2).GetComponent<Image>().sprite
            = AddonManager.instance.Items.Find(i => i.Id == Id).IconSprite;
    }

    public void ShowAvatarPicker(int id)
    {
        // Tapping the avatar of an AI slot toggles its control instead of opening the picker.
        if (IsPlayerAI(id))
        {
            ProcessIfPlayerIsAI(id);
        }
        else
        {
            // The picker receives the avatar ids already used by other slots, but only non-empty
            // ids starting with "avatar_0".
            avPicker.Show(id,
                          PlayerSelectItemViewList.
                          Where(itm => itm.currAvatarID != string.Empty && itm.ID != id
                                       && itm.currAvatarID.StartsWith("avatar_0"))
                                                             .Select(itm2 => itm2.currAvatarID)
                                                             .ToArray()
                );
        }
    }

    protected bool IsPlayerAI(int playerId)
    {
        var playerSelectItem = PlayerSelectItemViewList.Find(itm => itm.ID == playerId);
        return playerSelectItem.IsAI;
    }

    protected void ProcessIfPlayerIsAI(int playerId)
    {
        var playerSelectItem = PlayerSelectItemViewList.Find(itm => itm.ID == playerId);
        playerSelectItem.SwitchControl();
    }

    protected void OnAvatarSelected(int playerID, string avID)
    {
        // Same guard as OnBackgroundSelected: events are ignored while this screen is hidden.
        if (!transform.GetChild(0).gameObject.activeSelf)
            return;

        var playerSelectItem = PlayerSelectItemViewList.Find(itm => itm.ID == playerID);

        playerSelectItem.currAvatarID = avID;

        playerSelectItem.RaceIconImage.sprite
            = AddonManager.Instance.Items.Find(itm => itm.Id == avID).IconSprite;

        playerSelectItem.RaceIconImage.enabled = true;
    }

    public void StartGame()
    {
        // The game starts only when ShowAddToProceed answers on RewardAdsActionPerformed;
        // StartGameAction takes the reply.
        MessageKit<bool>.addObserver(MessageTypes.RewardAdsActionPerformed, StartGameAction);
        Configuration.AccessConfiguration.ShowAddToProceed();
    }

    private void StartGameAction(bool isAllowed)
    {
        MessageKit<bool>.removeObserver(MessageTypes.RewardAdsActionPerformed, StartGameAction);
        if (!isAllowed)
            return;

        // Any slot with an empty avatar id opens the popup and stops the start; it can be retried
        // later.
        for (int i = 0; i < PlayerSelectItemViewList.Count; i++)
            if (PlayerSelectItemViewList[i].currAvatarID == string.Empty)
            {
                popup.SetActive(true);

                return;
            }

        // The flag blocks a second scheduling during the 0.5 s delay. Nothing here clears it.
        if (_startGameInProgress) return;

        Invoke("DelayedStartGame", 0.5f);
        _startGameInProgress = true;
    }

    private void DelayedStartGame()
    {
        var players = (from player in PlayerSelectItemViewList
                       select new PlayerTemplate
                           {
                               // Human slots are given AiType.None whatever AiType they hold.
                               AiType = player.IsAI ? player.AiType : AiType.None,
                               PlayerColor = player.myColor
                           }).ToList();

        // PlayerId follows list position, not slot ID: three slots become players 1, 2 and 3 in
        // list order.
        for (int i = 0; i < players.Count; i++)
        {
            players[i].PlayerId = i + 1;
            players[i].AvatarId = PlayerSelectItemViewList[i].currAvatarID;
        }

        _startGameInProgress = true;
        UIManager.Instance._ShowModalWindow(ModalWindowType.LaunchingGame);

        var configuration = new GamePlayConfiguration
            {
                Players = players,
                TurnTimeout = GamePlayConfiguration.InactiveTimerValue
            };
        // Each ticked DLC index adds its name to the configuration.
        if ( dlcSelected[0] )
        {
            configuration.DlcAvailable.Add("WEALTHOFANCIENTS");
        }
        if ( dlcSelected[1] )
        {
            configuration.DlcAvailable.Add("WORMHOLE");
        }

        GameWorkflow.Instance.InitGamePlay(configuration);
    }

    public void ShowColorPicker(int id)
    {
        // The colours of all slots are passed, including the requesting slot's own.
        colPicker.Show(id, PlayerSelectItemViewList.Select(i => i.myColor).ToArray());
    }

    public void OnColorSelected(int id, Color c)
    {
        PlayerSelectItemViewList.Find(i => i.ID == id).SetColor(c);
    }

    public void OnProfileClicked()
    {
        // Online users edit their profile; offline users are sent to login or registration.
        if (GOTNetworkManager.IsOnline)
        {
            UIManager.Instance._ShowModalWindow(ModalWindowType.EditProfile);
        }
        else
        {
            UIManager.Instance._ShowModalWindow(ModalWindowType.LoginRegister);
        }
    }
}
