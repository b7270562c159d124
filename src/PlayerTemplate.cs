/*
 * Carries the settings for building a player; it counts as AI when AiType is not None and as
 * networked when PlayerNetwork is set.
 */
using UnityEngine;

/// <summary>
/// Template for Player Constractor
/// </summary>
public class PlayerTemplate
{
    public int PlayerId;
    public AiType AiType;
    public Color PlayerColor;
    public PlayerNetwork PlayerNetwork;
    public string AvatarId;

    public bool IsAi
    {
        get { return AiType != AiType.None; }
    }

    public bool IsNetworkPlayer
    {
        get { return PlayerNetwork != null; }
    }
}
