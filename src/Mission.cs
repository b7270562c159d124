/*
 * Describes one campaign mission and tracks its tutorial objectives during play.
 * SetupMissionBaseData turns the mission into a gameplay configuration and marks the game as a
 * campaign game. SetupMission then subscribes to MessageKit events for closed areas, game over
 * and, when needed, new moves. Each handler ignores boards being rebuilt from a save, and the area
 * and move handlers also ignore AI play; they mark matching objectives complete, recompute
 * IsCompleted and save through CampaignManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameBoard.Logic;
using Prime31.MessageKit;
using UnityEngine;
using UnityEngine.Analytics;

[Serializable]
public class Mission
{
    public Mission()
    { }

    public Mission(int index, Vector3 scenePosition, List<PlayerTemplate> playersList, List<ExcludeType> excludes,
                TutorialData[] tutorialData, string initJson = null)
    {
        MissionIndex = index;
        Excludes = excludes;
        ScenePosition = scenePosition;
        PlayersList = playersList;
        InitJson = initJson;
        _startJson = initJson;
        TutorialsData = tutorialData;
    }

    public List<ExcludeType> Excludes { get; private set; }

    public List<PlayerTemplate> PlayersList { get; private set; }

    public Vector3 ScenePosition { get; private set; }

    public int MissionIndex { get; protected set; }

    /// <summary>
    /// Serialized completion flag, set by LoadData and by the event handlers; true means every
    /// tutorial objective is done.
    /// </summary>
    public bool IsCompleted;

    public TutorialData[] TutorialsData;

    /// <summary>
    /// Board JSON for the next setup; it is not serialized, so it starts as whatever the
    /// constructor passed.
    /// </summary>
    [NonSerialized]
    public string InitJson;

    /// <summary>
    /// The mission's own starting board, which a restart or a new start goes back to after a
    /// resumed save.
    /// </summary>
    [NonSerialized]
    private string _startJson;

    /// <summary>
    /// Clears every objective before starting, so a replay has to reach them all again.
    /// </summary>
    public void InitNew()
    {
        foreach (var tutorialData in this.TutorialsData)
        {
            tutorialData.IsCompleted = false;
        }
        Init();
    }

    public void Init()
    {
        Singleton<GameWorkflow>.Instance.InitGameplayForMission(this);
    }
    
    /// <summary>
    /// Hands over InitJson once and resets it to the start board, so a later setup begins from the
    /// mission's start. A null JSON gives a configuration with no SaveData.
    /// </summary>
    public GamePlayConfiguration SetupMissionBaseData()
    {
        Campaign.Logic.CampaignManager.CurrentCampaign.CurrentMission = this;
        var initJson = InitJson;
        InitJson = _startJson;
        var configuration = new GamePlayConfiguration
        {
            Players = PlayersList,
            Excludes = Excludes,
            SaveData = initJson != null ? JsonUtility.FromJson<GameBoard.Logic.LoadAndSave.SaveDataTemplate>(initJson) : null
        };
        Campaign.Logic.CampaignManager.IsCampaignGame = true;
        return configuration;
    }
    
    public void SetupMission()
    {
        MessageKit<Dictionary<List<int>, AreaType>>.addObserver(MessageTypes.OnAreaWasClosed, OnAreaWasClosed);
        MessageKit.addObserver(MessageTypes.OnGameOver, OnGameOver);
        // The move observer is attached only when a UseEmissary objective exists, which guarantees
        // that OnNewMove finds one.
        if (TutorialsData.Any(x => x.Type == TutorialItemType.UseEmissary))
        {
            MessageKit<MoveData>.addObserver(MessageTypes.OnBoardNewMove, OnNewMove);
            Analytics.CustomEvent("CampaignsDTO Started", null);
        }
    }

    private void OnGameOver()
    {
        if (Board.IsBoardLoadingFromSave) return;
        var localPlayerScore = Singleton<GameWorkflow>.Instance.Players.FirstOrDefault(x => !x.IsAi).TotalScore;
        var maxScore = Singleton<GameWorkflow>.Instance.Players.Max(x => x.TotalScore);
        // A tie counts as a win: with scores of 40 and 40, the local player's 40 equals the
        // maximum.
        if (localPlayerScore >= maxScore)
        {
            var item = TutorialsData.FirstOrDefault(x => x.Type == TutorialItemType.WinGame);
            if (item != null)
            {
                SetObjectiveComplete(item);
                IsCompleted = TutorialsData.All(i => i.IsCompleted);
                Campaign.Logic.CampaignManager.RefreshCampaignsCompleteStatus();
                if (IsCompleted)
                {
                    Analytics.CustomEvent("Mission " + MissionIndex + " Completed", null);
                    Analytics.CustomEvent("Mission Completed",
                        new Dictionary<string, object> {{"Mission Number", MissionIndex}});
                }
                Campaign.Logic.CampaignManager.Save();
            }
        }

        // The campaign-end window appears only when the campaign is complete and the finished
        // mission has the highest index; otherwise OnMissionEnd is posted, and this also happens
        // after a loss.
        if (Campaign.Logic.CampaignManager.CurrentCampaign.IsCompleted &&
            Campaign.Logic.CampaignManager.CurrentCampaign.CurrentMission.MissionIndex ==
            Campaign.Logic.CampaignManager.CurrentCampaign.Missions.Max(x => x.MissionIndex))
        {
            UIManager.Instance._ShowModalWindow(ModalWindowType.CampaignEnd);
            Analytics.CustomEvent("CampaignsDTO Completed", null);
        }
        else
        {
            MessageKit.post(MessageTypes.OnMissionEnd);
        }
    }

    void OnAreaWasClosed(Dictionary<List<int>, AreaType> areaTypes)
    {
        if (Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.IsAi) return;
        if (Board.IsBoardLoadingFromSave) return;
        // Each objective is checked against every closed area in the message, so one closure can
        // complete several objectives, and a repeated match marks the same objective again. The
        // save runs even when nothing matched.
        for (int i = 0; i < TutorialsData.Length; i++)
        {
            foreach (var type in areaTypes)
            {
                var tutorialData = TutorialsData[i];
                if(tutorialData.Type == TutorialItemType.CloseDarkArea && type.Value == AreaType.OuterSpace)
                {
                    SetObjectiveComplete(tutorialData);
                }
                if (tutorialData.Type == TutorialItemType.CloseNebulaArea && type.Value == AreaType.Nebula)
                {
                    SetObjectiveComplete(tutorialData);
                }
                if (tutorialData.Type == TutorialItemType.ClosePlantearyArea && type.Value == AreaType.Planetary)
                {
                    SetObjectiveComplete(tutorialData);
                }
            }
        }
        IsCompleted = TutorialsData.All(i => i.IsCompleted);
        Campaign.Logic.CampaignManager.Save();
    }

    void OnNewMove(MoveData move)
    {
        if (Singleton<GameWorkflow>.Instance.Players.First(x => x.PlayerId == move.PlayerId).IsAi) return;
        if (Board.IsBoardLoadingFromSave) return; 
        if (move.MoveType == MoveType.NewEmissaryOnBoard)
        {
            SetObjectiveComplete(TutorialsData.FirstOrDefault(x => x.Type == TutorialItemType.UseEmissary));
            // The observer removes itself after the first emissary placement, so later placements
            // are not counted.
            MessageKit<MoveData>.removeObserver(MessageTypes.OnBoardNewMove, OnNewMove);
            IsCompleted = TutorialsData.All(i => i.IsCompleted);
            Campaign.Logic.CampaignManager.Save();
        }
    }

    /// <summary>
    /// Sets the flag and posts OnTutorialObjectiveComplete on every call, even for an objective
    /// that is already done.
    /// </summary>
    void SetObjectiveComplete(TutorialData item)
    {
        item.IsCompleted = true;
        MessageKit.post(MessageTypes.OnTutorialObjectiveComplete);
    }

}
