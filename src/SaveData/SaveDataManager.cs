using System.Collections.Generic;
using GameBoard.Logic.LoadAndSave;
using PlayFab.ClientModels;

namespace SaveData
{
    /// <summary>
    /// The game's saves: the campaign progress, one board slot per save type, and the options.
    /// </summary>
    public static class SaveDataManager
    {
        private static SaveDataCampaignState _campaignState;
        private static List<SaveDataBoard> _saves;

        public static SaveDataCampaignState CampaignState
        {
            get { return _campaignState ?? (_campaignState = new SaveDataCampaignState("campaign.json", "CampaignState")); }
        }

        public static List<SaveDataBoard> Saves
        {
            get
            {
                return _saves ?? (_saves = new List<SaveDataBoard>
                {
                    new SaveDataBoard(SaveType.CampaignGame, "saveCampaignMoveData.json", "CampaignGameSave"),
                    new SaveDataBoard(SaveType.LocalGame, "saveData.json", "LocalGameSave")
                });
            }
        }

        public static void SaveBoard(SaveType type, SaveDataTemplate saveData)
        {
            Saves.Find(i => i.Type == type).Save(saveData);
        }

        public static void SaveCampaignState(Campaign.Logic.CampaignsDTO saveData)
        {
            CampaignState.Save(saveData);
        }

        /// <summary>
        /// GameOptions writes its own file; this copies the options to the player's data on the
        /// server when online.
        /// </summary>
        public static void SaveOptions()
        {
            if (GOTNetworkManager.IsOnline)
            {
                GOTNetworkManager.PlayerAccount.UpdateTitleData("GameOptions", MiniJSON.Json.Serialize(GameOptions.Options), UserDataPermission.Private);
            }
        }
    }
}
