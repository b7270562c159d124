/*
 * Serializable record of one challenge: its players, status, save data and one chat entry per
 * player. The chat helpers tell the local player's entry from the others by comparing each entry's
 * PlayFab id with the logged-in account's id. Each helper copies the array into a list, but the
 * entries are the same ChatData objects, so any flag or id it changes is stored in the array.
 */
using System;
using System.Xml.Serialization;
using GameBoard.Logic.LoadAndSave;
using GameBoard;
using PlayFab.ClientModels;
using System.Linq;

[Serializable]
public class ChallangeRequest {
    public string TimeStemp = string.Empty;
    public string DisplayLocalTimeStemp = string.Empty;
    public ChallangePlayer[] Players;
    public string Status = string.Empty;
    public string Guid = string.Empty;
    public SaveDataTemplate SaveData;
    public bool IsMatchmaking;
    public string[] DlcAvailable;
    public ChatData[] ChatData;
    public string SaveDataToSave;
    public int CurrentPlayer;

    /// <summary>
    /// True when some other player's entry has a message the local player has not yet viewed.
    /// </summary>
    public bool AnyMessageAvailable{
        get{
            string gotPFID = GOTNetworkManager.PlayerAccount.Remote.PlayFabId;
            var list = ChatData.ToList ();
            ChatData data = list.Find (i => i.PlayerPlayFabId != gotPFID && !i.IsViewed);
            return data != null;
        }
    }

    /// <summary>
    /// Finds the first entry from another player whose viewed flag equals the argument, marks it
    /// viewed and returns its id, or -1 if none matches. Example: if the opponent's entry holds id
    /// 7 unviewed, a call with false returns 7, and a second call with false returns -1.
    /// </summary>
    public int GetLastMessageId(bool isViewed){
        string gotPFID = GOTNetworkManager.PlayerAccount.Remote.PlayFabId;
        var list = ChatData.ToList ();
        ChatData data = list.Find (i => i.PlayerPlayFabId != gotPFID && i.IsViewed == isViewed);

        if (data == null) {
            return -1;
        }
            
        data.IsViewed = true;
        return data.MessageId;
    }

    /// <summary>
    /// Stores the local player's newest message id and clears its viewed flag, so the opponent's
    /// AnyMessageAvailable becomes true.
    /// </summary>
    public void SentMessage(int messageId){
        string gotPFID = GOTNetworkManager.PlayerAccount.Remote.PlayFabId;
        var list = ChatData.ToList ();
        ChatData data = list.Find (i => i.PlayerPlayFabId == gotPFID);
        data.MessageId = messageId;
        data.IsViewed = false;
    }

    /// <summary>
    /// Same as SentMessage but for any sender id, and it returns the updated entry.
    /// </summary>
    public ChatData __TESTSentMessage(int messageId, string senderPlayerId){
        var list = ChatData.ToList ();
        ChatData data = list.Find (i => i.PlayerPlayFabId == senderPlayerId);
        data.MessageId = messageId;
        data.IsViewed = false;

        return data;
    }
}
