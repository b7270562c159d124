/*
 * Serializable record of one participant in a challenge, with a flag for the player who issued it.
 */
using System;

[Serializable]
public class ChallangePlayer {
    public bool IsChallanger;
    public string DisplayName;
    public string PlayFabId = string.Empty;
    public string BackgroundId = string.Empty;
    public string AvatarId = string.Empty;
    public string Color = string.Empty;

    public ChallangePlayer(){
    }
}
