/*
 * One slot on the player-select screen, holding a player's color, avatar, name and human-or-AI
 * control. Init fills an empty slot with the first color and avatar not used by slots already
 * listed in PlayerSelectView, names it, and adds it to that list; Delete and Reset undo this.
 * SwitchControl cycles the slot through the types in _aiTypes, where None means human. Child 0 is
 * shown while the slot is in use, and child 1 while it is empty.
 */
using System.Collections.Generic;
using System.Linq;

using Assets.Scripts.Player;
using Assets.Scripts.Player.Ai;
using Assets.Scripts.UI;

using UnityEngine;
using UnityEngine.UI;

public class PlayerSelectItemView : MonoBehaviour, IColorPicker
{
	public GameObject avatarPicker;
	public GameObject colorPicker;

    public Text txtName;
    public Image RaceIconImage;
	public Image RaceColorImage;
    public Image PlayerControllImage;

    public Color myColor { get; protected set; }

    public bool IsAI { get; protected set; }
    public Sprite ControllHumanSprite;
    public Sprite ControlAISprite;

  
    bool initialised;
	public string currAvatarID;

    public int ID;

    public AiType AiType;

    /// <summary>
    /// SwitchControl cycles through this list in order. None must stay in it, since it is the only
    /// value that makes the slot human.
    /// </summary>
    private List<AiType> _aiTypes = new List<AiType>()
    {
        AiType.None,
        AiType.ExmitterOverUserSimple,
        AiType.Medium,
        AiType.AlwaysCloseScoringArea
    };

    void OnEnable()
    {

    }

    // just when pressing on the big button 
    public void Init()
    {
        if (initialised)
            return;

        SetColor(GetAvailableColor());
        // This slot is not in the list yet, so its own avatar is not excluded. At least one avatar
        // addon must be unused, or the Id lookup fails.
        SetAvatar(GetAvailavleAvatar(Singleton<PlayerSelectView>.Instance.PlayerSelectItemViewList.Select(i => i.currAvatarID).ToList()));
        IsAI = false;
        transform.GetChild(0).gameObject.SetActive(true);
        transform.GetChild(1).gameObject.SetActive(false);

        // This counts humans before this slot is added, hence the +1: with two humans listed, the
        // new slot is named as player 3.
        var playerNumber = Singleton<PlayerSelectView>.Instance.PlayerSelectItemViewList.FindAll(i => !i.IsAI).Count + 1;
        txtName.text = Translate.GetTranslate("PLAYER") + " " + playerNumber;

        Singleton<PlayerSelectView>.Instance.PlayerSelectItemViewList.Add(this);

        initialised = true;
    }

    string GetAvailavleAvatar(List<string> excludeAvatars)
    {
      return  Singleton<AddonManager>.Instance.Items.FindAll(i=>i.Type == AddonType.Avatar )
          .FirstOrDefault(b => !excludeAvatars.Exists(c => c == b.Id)).Id;
    }

    public void SetAvatar(string itemID)
	{
		currAvatarID = itemID;
		
		RaceIconImage.sprite = Singleton<AddonManager>.Instance.Items.Find(itm => itm.Id == currAvatarID).IconSprite;
		RaceIconImage.enabled = true;  
	}

    Color GetAvailableColor()
    {
        var excludeColors =
            Singleton<PlayerSelectView>.Instance.PlayerSelectItemViewList.Select(i => i.myColor).ToList();
        Color[] cols = new Color[]
        {
            new Color(1, 1, 1), new Color(1, 0, 0), new Color(0, 0, 1), new Color(0, 1, 0)
        };

        // If all four colors are taken, FirstOrDefault returns default(Color), which is
        // transparent black.
        return cols.FirstOrDefault(color => !excludeColors.Exists(i => i == color));
    }

	/// <summary>
	/// Need button
	/// </summary>
	public void Delete ()
	{
        Singleton<PlayerSelectView>.Instance.RemoveSlot(this);

        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(true);

        // Siblings are matched by name, not by reference. When the sibling at index 2 is this slot
        // and the first child of sibling 3 is active, this slot moves to the end. The parent is
        // then toggled off and on, which re-runs enable callbacks below it.
        if (transform.parent.GetChild(2).name == name && transform.parent.GetChild(3).GetChild(0).gameObject.activeSelf)
        {
            transform.SetAsLastSibling();
            transform.parent.gameObject.SetActive(false);
            transform.parent.gameObject.SetActive(true);
        }
        else if (transform.parent.GetChild(2).name == name && transform.parent.GetChild(3).GetChild(1).gameObject.activeSelf)//iff slot is active
        {
            gameObject.SetActive(false);
        }
      
        initialised = false;

        Reset();
	}

    public void SetColor(Color color)
    {
        myColor = color;
        RaceColorImage.color = color;
    }

	public void OnNewClicked()
	{
        // (new) player change 
        Singleton<PlayerSelectView>.Instance.EnableNewPlayerItemView();
    }

    public void SwitchControl()
    {
        SwitchToNextAiType();

        // IsAI is set before the count below, so this slot counts itself as human and no +1 is
        // needed.
        IsAI = AiType != AiType.None;
        PlayerControllImage.sprite = IsAI ? ControlAISprite : ControllHumanSprite;

	    if (IsAI)
	    {
	        // A temporary AI instance is built only to ask which avatar that AI type uses.
	        var ai = new AI(AiType, null);
	        SetAvatar(ai.GetAvatarId());
	        txtName.text = Translate.GetTranslate("AIPLAYER") + ": " + AiBehaviour.GetDisplayName(AiType);
	    }
	    else
	    {
            var playerNumber = Singleton<PlayerSelectView>.Instance.PlayerSelectItemViewList.FindAll(i => !i.IsAI).Count;
	        SetAvatar("avatar_001");
            txtName.text = Translate.GetTranslate("PLAYER") + " " + playerNumber;
        }
    }

    public AiType SwitchToNextAiType()
    {
        int current = 0;
        // A type missing from the list wraps current to 0, so the result is the second entry. In
        // the normal cycle, None goes to ExmitterOverUserSimple and AlwaysCloseScoringArea goes
        // back to None.
        while (_aiTypes[current] != AiType)
        {
            current++;
            if (current == _aiTypes.Count)
            { current = 0; break; }
        }
        int next = current + 1;
        AiType = (next < _aiTypes.Count) ? _aiTypes[next] : _aiTypes[0];
        return AiType;
    }

	public void Reset()
	{
		IsAI = false;
		PlayerControllImage.sprite = ControllHumanSprite;
		RaceIconImage.sprite = null;
		RaceIconImage.enabled = false;

		initialised = false;        
        // Removing this slot from the shared list frees its color and avatar for the next Init.
        Singleton<PlayerSelectView>.Instance.PlayerSelectItemViewList.Remove(this);
	}
}
