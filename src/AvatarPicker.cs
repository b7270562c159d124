/*
 * Shows a grid of avatar buttons for one player and posts the picked avatar id over MessageKit.
 * Only avatars that are default or owned in the economy inventory, and not excluded, are offered.
 * LoadAvatars runs lazily on the first Show. It collects avatar addons whose ids start with
 * "avatar_0" and starts an access check whose reply narrows that list further.
 */
using System.Collections.Generic;
using System.Linq;

using Configuration;
using Prime31.MessageKit;

using UnityEngine;
using UnityEngine.UI;

public class AvatarPicker : MonoBehaviour
{
	public List<Button> myButtons;
	private List<AddonItem> _avatars;
	private bool _loaded;

	public void LoadAvatars()
	{
		var av = Singleton<AddonManager>.Instance.Items.FindAll(j => j.Type == AddonType.Avatar).Where(x => x.Id.StartsWith("avatar_0")).ToList();
		// Set before the access check, whose reply may come at once and refilters them.
		_avatars = av;
		MessageKit<bool>.addObserver(MessageTypes.AccessDetermined, RefilterAvatars);
		Configuration.AccessConfiguration.IsAccessAllowedFor(AccessOptionType.AllContent, false);

		_loaded = true;
	}

    void RefilterAvatars(bool obj)
    {
	    MessageKit<bool>.removeObserver(MessageTypes.AccessDetermined, RefilterAvatars);
        // The reply keeps ids whose text from index 7 parses below 5. For example, "avatar_003"
        // gives 3 and stays, while "avatar_012" gives 12 and goes. Removing the observer first
        // means later replies are ignored.
        _avatars = _avatars.Where(x => int.Parse(x.Id.Substring(7)) < 5).ToList();
    }

	public void Show(int playerId, string[] idsToExclude = null)
	{
		if (!_loaded)
		{
			LoadAvatars();
		}

		var avaters = new Dictionary<string, Sprite>();
		var avilableAvatars = SelectAvilableAvatars(idsToExclude);
		
		for (int i = 0; i < avilableAvatars.Count; i++)
		{
			var avatar = avilableAvatars[i];//unlocked avatars
			// Add throws on a repeated Id.
			avaters.Add(avatar.Id, avatar.IconSprite);			
		}

		for (int i = 0; i < avaters.Count; i++)
		{
			var avatar = avaters.ElementAt(i);

			// myButtons must hold at least as many buttons as there are available avatars. Buttons
			// past the count keep whatever state they had, which OnDisable resets to hidden.
			BindButton(myButtons[i], playerId, avatar.Key);
			myButtons[i].gameObject.SetActive(true);
			myButtons[i].transform.GetChild(0).GetChild(0).gameObject.GetComponent<Image>().sprite = avatar.Value;
		}

		gameObject.SetActive(true);
	}

    List<AddonItem> SelectAvilableAvatars(string[] idsToExclude)
	{
		var available = new List<AddonItem>(_avatars);
		var exclude = new List<string>();
		if (idsToExclude != null)
		{
			exclude = idsToExclude.ToList();
		}

		var toRemove = new List<AddonItem>();
		for (int i = 0; i < available.Count; i++)
		{
			//filter unlocked avatars, default always available
			var avatar = available[i];
			// An avatar can be queued twice here. The second Remove simply finds nothing.
			if (!avatar.IsDefault)
			{
				if (!GOTNetworkManager.Economy.Inventory.Inventory.Exists(j => j.ItemId == avatar.Id))
					toRemove.Add(avatar);
			}

			//filter by exclude list
			if (exclude != null)
			{
				if (exclude.Exists(j => j == avatar.Id))
					toRemove.Add(avatar);
			}
		}

		foreach (var avatar in toRemove)
		{
			available.Remove(avatar);
		}

		return available;
	}

	private void BindButton(Button b, int playerID, string avatarID)
	{
		// A fresh event replaces any listeners from earlier Show calls or the inspector, so each
		// button fires only for the current player.
		b.onClick = new Button.ButtonClickedEvent();
		b.onClick.AddListener(() => { OnAvatarSelected(playerID, avatarID); });
	}

	public void OnAvatarSelected(int playerID, string avatarID)
	{
		MessageKit<int, string>.post(MessageTypes.OnAvatarSelected, playerID, avatarID);
        gameObject.SetActive(false);
	}

    public void GetRandomAvatar()
    {
		
    }

	void OnDisable()
	{
		foreach (var item in myButtons)
		{
			item.gameObject.SetActive(false);
		}
	}
}
