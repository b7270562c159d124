/*
 * Settings for a single game (players, excluded types, available DLC, background, turn timeout,
 * optional save data) plus read-only campaign and challenge flags.
 */
using System;
using System.Collections.Generic;
using GameBoard.Logic.LoadAndSave;

using Campaign.Logic;


public class GamePlayConfiguration
{
    public List<PlayerTemplate> Players = null;
    public List<ExcludeType> Excludes = null;
    public List<string> DlcAvailable = new List<string>();
    public string BackgroundId = string.Empty;
    public float TurnTimeout = 1000000f;
    /// <summary>
    /// Static, so one value is shared by every configuration instance.
    /// </summary>
    public static float InactiveTimerValue = 1000000f;

    [Obsolete("This field is deprecated please use CampaingManager.IsCampaignGame instead")]
    public bool IsCampaignGame
    {
        get
        {
            return CampaignManager.IsCampaignGame;
        }
    }

    public bool IsChallangeGame
    {
        get
        {
            // The manager is checked before its challenge, so a null manager gives false instead
            // of an exception.
            return GOTNetworkManager.ChallangeManager != null && GOTNetworkManager.ChallangeManager.CurrentChallange != null;
        }
    }

    public SaveDataTemplate SaveData = null;

}
