/*
 * Keeps the campaign list and the current campaign in static state, and syncs completion progress
 * between a local JSON file, the player's cloud account data and SaveDataManager. Init builds a
 * single tutorial campaign once, then picks local or cloud progress and copies its completion
 * flags onto that campaign. Every load ends in Save, which recomputes campaign completion, unlocks
 * the achievement and unblocks finished campaigns before writing a timestamped snapshot.
 * CampaignDTO and CampaignsDTO are the serialized shapes, and Mission and TutorialData hold the
 * per-objective flags.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GameBoard.Logic.LoadAndSave;
using Prime31.MessageKit;
using SaveData;
using UI.ModalWindows.Campaign;
using UnityEngine;


/// <summary>
/// One campaign as JsonUtility stores it; JsonUtility writes only public fields, not
/// auto-properties, so Title, CampaignId and the other properties come from the constructor rather
/// than from saved data.
/// </summary>
[Serializable]
public class CampaignDTO
{
    public bool IsCompleted;
    public Mission[] Missions;

    public CampaignDTO()
    { }

    public CampaignDTO(int campaignId, string campaignCloudId, string title, string description, Mission[] missions)
    {
        Missions = missions;
        Title = title;
        Description = description;
        CampaignCloudId = campaignCloudId;
        CampaignId = campaignId;
    }

    public Mission CurrentMission { get; set; }

    /// <summary>
    /// Counts missions whose flag is set; Missions must not be null.
    /// </summary>
    public int MissionsCompletedCount
    {
        get {
            return Missions.Count(i => i.IsCompleted);
        }
    }

    public string Title { get; private set; }

    public string Description { get; private set; }

    public int CurrentScore { get; private set; }

    public string CampaignCloudId { get; private set; }

    public int CampaignId { get; private set; }
}

namespace Campaign.Logic
{
    [Serializable]
    public class CampaignsDTO
    {
        /// <summary>
        /// Written from UTC time using GameConfiguration's DateTimeFormat in the invariant culture,
        /// and parsed back with the same format when the local and cloud copies are compared.
        /// </summary>
        public string TimeStemp;
        public CampaignDTO[] Campaigns;
    }

    public static class CampaignManager
    {
        #region Properties

        public static CampaignDTO CurrentCampaign { get; private set; }

        public static CampaignDTO[] Campaigns { get; private set; }

        public static bool IsCampaignGame { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Runs its body once, because later calls see Campaigns already set. Campaigns and
        /// CurrentCampaign must exist before CheckGameSaveData, because LoadData writes into
        /// Campaigns by index; IsCampaignGame is cleared and observers are informed last.
        /// </summary>
        public static void Init()
        {
            if (Campaigns == null)
            {
                Campaigns = new CampaignDTO[1];
                Campaigns[0] = TutorialConfigurationManager.InitializeTutorialCampaign();
                CurrentCampaign = Campaigns[0];
                CheckGameSaveData();
                IsCampaignGame = false;
                MessageKit.post(MessageTypes.OnCampaignManagerInit);
            }
        }

        /// <summary>
        /// A campaign counts as open only when its index is in range and it is either completed or
        /// not blocked on the network account. A null list, or an index of Length or more, counts
        /// as blocked: with one campaign, id 1 returns true.
        /// </summary>
        public static bool IsCampaignBlocking(int campaignId)
        {
            if (Campaigns != null && Campaigns.Length > campaignId)
            {
                if (Campaigns[campaignId].IsCompleted ||
                    !NetworkAccount.IsCampaignBlocking(campaignId))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Recomputes each flag from the campaign's missions; a campaign with no missions counts as
        /// completed because All is true on an empty set. On every call, each completed campaign
        /// unlocks the achievement and is marked not blocked again.
        /// </summary>
        public static void RefreshCampaignsCompleteStatus()
        {
            for (int j = 0; j < Campaigns.Length; j++)
            {
                Campaigns[j].IsCompleted = Campaigns[j].Missions.All(i => i.IsCompleted);
                if (Campaigns[j].IsCompleted)
                {
                    SocialManager.UnlockAchievement(AchievementType.TrainedToConquer);
                    NetworkAccount.SetCampaignToNotBlock(j);
                }
            }
        }

        private static void CheckGameSaveData()
        {
            //check the persistentDataPath for campaign file
            var path = Path.Combine(Application.persistentDataPath, "campaign.json");
            // Offline, or with no cloud campaign data, the local file is used. Online, local is
            // used only when both timestamps match exactly; if there is no local file the cloud
            // copy is taken. When they differ, the newer one is loaded, and observers of
            // CampaignCloudDataComparrisonNeeded hear of both.
            if (GOTNetworkManager.IsOnline && GOTNetworkManager.PlayerAccount.CampaignData != null)
            {
                if (File.Exists(path))
                {
                    var localData = File.ReadAllText(path);
                    var localDto = JsonUtility.FromJson<CampaignsDTO>(localData);
                    var cloudDto = GOTNetworkManager.PlayerAccount.CampaignData;
                    var localtime = DateTime.ParseExact(localDto.TimeStemp, Singleton<GameConfiguration>.Instance.DateTimeFormat,
                        CultureInfo.InvariantCulture);
                    var cloudtime = DateTime.ParseExact(cloudDto.TimeStemp, Singleton<GameConfiguration>.Instance.DateTimeFormat,
                        CultureInfo.InvariantCulture);
                    // Equal timestamps mean both copies hold the same save.
                    if (DateTime.Compare(localtime, cloudtime) == 0)
                    {
                        LoadFromLocal();
                    }
                    else
                    {
                        // The conflict message carries both raw timestamp strings, keyed "local"
                        // and "cloud".
                        var campaignData = new Dictionary<string, string>
                        {
                             {"local", localDto.TimeStemp},
                             {"cloud", cloudDto.TimeStemp}
                        };
                        MessageKit<Dictionary<string, string>>.post(MessageTypes.OnCampaignSaveConflict, campaignData);
                        // The newer copy is the progress.
                        if (DateTime.Compare(localtime, cloudtime) < 0)
                        {
                            LoadFromCloud();
                        }
                        else
                        {
                            LoadFromLocal();
                        }
                    }
                }
                else
                {
                    LoadFromCloud();
                }
            }
            else
            {
                LoadFromLocal();
            }
        }

        public static void LoadFromCloud()
        {
            LoadData(GOTNetworkManager.PlayerAccount.CampaignData);
        }

        /// <summary>
        /// With no file there is nothing to load, so the tutorial defaults stay as they are and
        /// Save is not reached.
        /// </summary>
        public static void LoadFromLocal()
        {
            var path = Path.Combine(Application.persistentDataPath, "campaign.json");
            if (!File.Exists(path))
            {
                return;
            }
        
            var data = File.ReadAllText(path);
            var dto = JsonUtility.FromJson<CampaignsDTO>(data);
            LoadData(dto);
        }

        /// <summary>
        /// Copies only completion flags, by position, onto the existing campaign objects, so the
        /// built-in titles, players and boards are kept. Campaigns must hold at least as many
        /// campaigns, missions and tutorial entries as the loaded data, or the indexing runs out of
        /// range. The closing Save writes a fresh timestamp.
        /// </summary>
        public static void LoadData(CampaignsDTO campaignDTO)
        {
            //fix campaign data
            for (int i = 0; i < campaignDTO.Campaigns.Length; i++)
            {
                var campaign = campaignDTO.Campaigns[i];
                Campaigns[i].IsCompleted = campaign.IsCompleted;
                for (int j = 0; j < campaignDTO.Campaigns[i].Missions.Length; j++)
                {
                    var mission = campaignDTO.Campaigns[i].Missions[j];
                    Campaigns[i].Missions[j].IsCompleted = mission.IsCompleted;
                    for (int k = 0; k < mission.TutorialsData.Length; k++)
                    {
                        var tutorialData = mission.TutorialsData[k];
                        Campaigns[i].Missions[j].TutorialsData[k].IsCompleted = tutorialData.IsCompleted;
                    }
                }
            }
            Save();
        }

        /// <summary>
        /// Flags are refreshed first so that the snapshot's IsCompleted values match the missions;
        /// the timestamp is the current UTC time.
        /// </summary>
        public static void Save()
        {
            RefreshCampaignsCompleteStatus();
            var dataToSave = new CampaignsDTO
            {
                Campaigns = Campaigns,
                TimeStemp = DateTime.UtcNow.ToString(Singleton<GameConfiguration>.Instance.DateTimeFormat, CultureInfo.InvariantCulture)
            };
            SaveDataManager.SaveCampaignState(dataToSave);
        }

        /// <summary>
        /// Opens the brief for the mission whose index is one past the current mission's, so
        /// CurrentMission must already be set.
        /// </summary>
        public static void StartNextMission()
        {
            (UIManager.Instance._GetModalWindow(ModalWindowType.MissionBrief) as TutorialMissionBriefModalWindowView).Show(CurrentCampaign.CurrentMission.MissionIndex + 1);
        }
        #endregion
    }
}
