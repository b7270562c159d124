/*
 * A player's latest chat message id and whether the other side has viewed it, keyed by PlayFab id.
 */
using UnityEngine;
using System;

[Serializable]
public class ChatData{
    public string PlayerPlayFabId;
    public int MessageId;
    public bool IsViewed;

    public ChatData(){
    }

    /// <summary>
    /// IsViewed is left false, so a new entry counts as unread.
    /// </summary>
    public ChatData(string playerPlayFabId, int messageId){
        PlayerPlayFabId = playerPlayFabId;
        MessageId = messageId;
    }
}
