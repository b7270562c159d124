/*
 * Shows one entry in the action history list. Each Initialise overload records what kind of action
 * the entry stands for: a closed area, collected minerals or an emitted emissary. It also sets the
 * caption, plays the spawn animation, takes a race icon from the given player's avatar and hooks
 * pointer enter, exit and click onto the object's EventTrigger. Hovering opens the entry and asks
 * the parent ActionsHistoryView to close earlier entries and slide later ones. Clicking opens a
 * detail window, or toggles the entry for the emissary kind. All visual changes go through the
 * Animator integer "state".
 */
using Prime31.MessageKit;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The kind is chosen by whichever Initialise overload ran, and OnClick switches on it.
/// </summary>
public enum buttonType
{
    area,
    crystals,
    exmitter
}

public class ActionHistoryButton : MonoBehaviour {

    public Text myText;
    public Animator myAnim;
    public Image mainIcon;
    public Image raceIcon;
    public Sprite[] raceSprites;
    private ActionsHistoryView parent;
    [HideInInspector]
    public int id;
    /// <summary>
    /// Set by hover and by the exmitter click toggle. The parent clears it whenever another entry
    /// opens or the list changes, and the toggle reads it to decide between opening and closing.
    /// </summary>
    public bool isOpened;
    private buttonType myType;
    private GameBoard.Logic.Areas.IArea myArea;
    /// <summary>
    /// Used only by the crystals kind; OnClick passes both values to mineralsWindow.Show.
    /// </summary>
    private int mineralsCollected, mineralsOwner;
    /// <summary>
    /// Holds the player whose turn it was when the entry was created, which can differ from the
    /// player shown by the icon. ActionsHistoryView.ClearOldButtons compares it with the player
    /// whose turn starts.
    /// </summary>
    public int myPlayerID;
    public UI.ModalWindows.CollectedMineralsModalWindow mineralsWindow;


    /// <summary>
    /// r is a 1-based player number, so r = 1 reads Players[0]. Challenge data is used while a
    /// challenge is running, otherwise the local game configuration.
    /// </summary>
    public void Initialise(GameBoard.Logic.Areas.IArea a, int r, ActionsHistoryView p, int i)
    {
        parent = p;
        id = i;
        myType = buttonType.area;
        myArea = a;
        myText.text = Translate.GetTranslate("AREA_CLOSED");
        myAnim.Play("btnHistorySpawn");
        myPlayerID = GameWorkflow.Instance.CurrentPlayerTurn.PlayerId;
        AddonItem avatarRaceIcon;

        // The avatar list is taken from the running challenge when there is one, otherwise from
        // GameWorkflow.Configuration.
        if (GOTNetworkManager.ChallangeManager != null && GOTNetworkManager.ChallangeManager.CurrentChallange != null)
        {
            avatarRaceIcon = AddonManager.Instance.Items.Find(it => it.Id == GOTNetworkManager.ChallangeManager.CurrentChallange.Players[r - 1].AvatarId);
        }
        else
        {
            avatarRaceIcon =
            AddonManager.Instance.Items.Find(it => it.Id == GameWorkflow.Configuration.Players[r - 1].AvatarId);
        }
        raceIcon.sprite = avatarRaceIcon.IconSprite;

        // The prefab must carry an EventTrigger. The three entries are appended to its list, so
        // every Initialise call on the same object adds one more set of handlers.
        EventTrigger trigger = GetComponent<EventTrigger>();
        var eventTrigger = new EventTrigger.TriggerEvent();
        eventTrigger.AddListener((f) => OnPointerEnter());
        var entry = new EventTrigger.Entry
        {
            eventID = EventTriggerType.PointerEnter,
            callback = eventTrigger
        };
        trigger.triggers.Add(entry);
        eventTrigger = new EventTrigger.TriggerEvent();
        eventTrigger.AddListener((h) => OnPointerExit());
        entry = new EventTrigger.Entry
        {
            eventID = EventTriggerType.PointerExit,
            callback = eventTrigger
        };
        trigger.triggers.Add(entry);
        eventTrigger = new EventTrigger.TriggerEvent();
        eventTrigger.AddListener((j) => OnClick());
        entry = new EventTrigger.Entry
        {
            eventID = EventTriggerType.PointerClick,
            callback = eventTrigger
        };
        trigger.triggers.Add(entry);

        // Only the area overload plays a sound.
        SoundManager.Instance.PlaySound(SoundType.AreaClosedSound);
    }

    /// <summary>
    /// The caption is built in code and is not translated; num = 3 gives "Collected 3 Minerals".
    /// The window is kept so OnClick can show it later.
    /// </summary>
    public void Initialise(int num, int playerID, ActionsHistoryView p, int i, UI.ModalWindows.CollectedMineralsModalWindow window)
    {
        parent = p;
        id = i;
        myType = buttonType.crystals;
        mineralsCollected = num;
        mineralsOwner = playerID;
        myText.text = "Collected " + num + " Minerals";
        myAnim.Play("btnHistorySpawn");
        myPlayerID = GameWorkflow.Instance.CurrentPlayerTurn.PlayerId;
        mineralsWindow = window;

        AddonItem avatarRaceIcon;

        if (GOTNetworkManager.ChallangeManager != null && GOTNetworkManager.ChallangeManager.CurrentChallange != null)
        {
            avatarRaceIcon = AddonManager.Instance.Items.Find(it => it.Id == GOTNetworkManager.ChallangeManager.CurrentChallange.Players[playerID - 1].AvatarId);
        }
        else
        {
            avatarRaceIcon =
            AddonManager.Instance.Items.Find(it => it.Id == GameWorkflow.Configuration.Players[playerID - 1].AvatarId);
        }
        raceIcon.sprite = avatarRaceIcon.IconSprite;

        EventTrigger trigger = GetComponent<EventTrigger>();
        var eventTrigger = new EventTrigger.TriggerEvent();
        eventTrigger.AddListener((f) => OnPointerEnter());
        var entry = new EventTrigger.Entry
        {
            eventID = EventTriggerType.PointerEnter,
            callback = eventTrigger
        };
        trigger.triggers.Add(entry);
        eventTrigger = new EventTrigger.TriggerEvent();
        eventTrigger.AddListener((h) => OnPointerExit());
        entry = new EventTrigger.Entry
        {
            eventID = EventTriggerType.PointerExit,
            callback = eventTrigger
        };
        trigger.triggers.Add(entry);
        eventTrigger = new EventTrigger.TriggerEvent();
        eventTrigger.AddListener((j) => OnClick());
        entry = new EventTrigger.Entry
        {
            eventID = EventTriggerType.PointerClick,
            callback = eventTrigger
        };
        trigger.triggers.Add(entry);
    }

    /// <summary>
    /// playerID is 1-based, as in the other overloads, and picks the race icon.
    /// </summary>
    public void Initialise(int playerID, GameBoard.Logic.GridCell cell, ActionsHistoryView p, int i)
    {
        parent = p;
        id = i;
        myType = buttonType.exmitter;
        myText.text = "Emissary exmitted.";
        myAnim.Play("btnHistorySpawn");
        myPlayerID = GameWorkflow.Instance.CurrentPlayerTurn.PlayerId;

        AddonItem avatarRaceIcon;

        if (GOTNetworkManager.ChallangeManager != null && GOTNetworkManager.ChallangeManager.CurrentChallange != null)
        {
            avatarRaceIcon = AddonManager.Instance.Items.Find(it => it.Id == GOTNetworkManager.ChallangeManager.CurrentChallange.Players[playerID - 1].AvatarId);
        }
        else
        {
            avatarRaceIcon =
            AddonManager.Instance.Items.Find(it => it.Id == GameWorkflow.Configuration.Players[playerID - 1].AvatarId);
        }
        raceIcon.sprite = avatarRaceIcon.IconSprite;

        EventTrigger trigger = GetComponent<EventTrigger>();
        var eventTrigger = new EventTrigger.TriggerEvent();
        eventTrigger.AddListener((f) => OnPointerEnter());
        var entry = new EventTrigger.Entry
        {
            eventID = EventTriggerType.PointerEnter,
            callback = eventTrigger
        };
        trigger.triggers.Add(entry);
        eventTrigger = new EventTrigger.TriggerEvent();
        eventTrigger.AddListener((h) => OnPointerExit());
        entry = new EventTrigger.Entry
        {
            eventID = EventTriggerType.PointerExit,
            callback = eventTrigger
        };
        trigger.triggers.Add(entry);
        eventTrigger = new EventTrigger.TriggerEvent();
        eventTrigger.AddListener((j) => OnClick());
        entry = new EventTrigger.Entry
        {
            eventID = EventTriggerType.PointerClick,
            callback = eventTrigger
        };
        trigger.triggers.Add(entry);
    }

    /// <summary>
    /// The parent is told before this entry's own animation changes. Its loops touch only entries
    /// other than id.
    /// </summary>
    void OnPointerEnter()
    {
        isOpened = true;
        parent.OnChildOpened(id);
        SetState(HistoryBtnState.open);
    }

    void OnPointerExit()
    {
        isOpened = false;
        parent.OnChildClosed(id);
        SetState(HistoryBtnState.close);
    }

    /// <summary>
    /// For the exmitter kind there is no detail window, so a click does the same as hovering in or
    /// out.
    /// </summary>
    void OnClick()
    {
        switch (myType)
        {
            case buttonType.area:
                UI.ModalWindows.CloseArea.CloseAreaFightView.Instance.ShowFromButton(myArea);
                break;

            case buttonType.crystals:
                mineralsWindow.Show(mineralsCollected, mineralsOwner);                    
                break;

            case buttonType.exmitter:
                if (isOpened)
                    OnPointerExit();
                else
                    OnPointerEnter();

                break;
        }
    }

    /// <summary>
    /// The enum value is cast to int for the Animator, so idle = 0, open = 1, close = 2, slide = 3,
    /// slideBack = 4 and move = 5.
    /// </summary>
    public void SetState(HistoryBtnState s)
    {
        myAnim.SetInteger("state", (int)s);
    }
}
