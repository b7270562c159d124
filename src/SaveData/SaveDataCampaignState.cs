/*
 * Keeps a campaign save in two copies, a JSON file under the persistent data path and a PlayFab
 * user data entry, and loads, compares and syncs them. The constructor calls Refresh, which reads
 * the local file and, when online, asks for the cloud entry. Save writes the same JSON to the file
 * and, when online, to the cloud, then points both fields at the saved object.
 * CheckCloudSaveDateTime hands the two time stamps to the base comparison.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using GameBoard.Logic.Decks;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace SaveData
{
    public class SaveDataCampaignState : SaveDataBase
    {
        private readonly string _saveFileName;
        private readonly string _cloudSaveFileId;
        public Campaign.Logic.CampaignsDTO LocalSaveData;
        public Campaign.Logic.CampaignsDTO CloudSaveData;

        public SaveDataCampaignState(string saveFileName, string cloudSaveFileId)
        {
            _saveFileName = saveFileName;
            _cloudSaveFileId = cloudSaveFileId;

            Refresh();
        }


        public SaveType Type { get; private set; }

        public void Refresh()
        {
            GetSaveFromLocal();
            GetSaveFromCloud();
        }

        public void RefreshFromLocal()
        {
            GetSaveFromLocal();
        }

        public void RefreshFromCloud()
        {
            GetSaveFromCloud();
        }

        private void GetSaveFromLocal()
        {
            var path = Application.persistentDataPath;
            string filePath = Path.Combine(path, _saveFileName);


            string saveTemp = string.Empty;

            if (File.Exists(filePath))
            {
                saveTemp = File.ReadAllText(filePath);
            }
            // A missing or empty file leaves LocalSaveData null.
            LocalSaveData = string.IsNullOrEmpty(saveTemp) ? null : JsonUtility.FromJson<Campaign.Logic.CampaignsDTO>(saveTemp);
        }

        private void GetSaveFromCloud()
        {
            // Offline, the cloud copy is not fetched and CloudSaveData keeps its value.
            if (GOTNetworkManager.IsOnline == false)
            {
                return;
            }

            // Runs as a coroutine, so CloudSaveData may still be null right after construction and
            // is filled only once the request returns.
            Singleton<Tools.YielderBehaviour>.Instance.Yielder.StartCoroutine(GetSaveFromCloudCoroutine());
        }

        private IEnumerator GetSaveFromCloudCoroutine()
        {
            UserDataRecord cloudFile = null;
            bool finishedSyncing = false;
            bool failed = false;
            // Asks only for the entry under the cloud save key.
            var userDataRequest = new GetUserDataRequest { PlayFabId = GOTNetworkManager.PlayerAccount.Remote.PlayFabId, Keys = new List<string> { _cloudSaveFileId } };
            PlayFabClientAPI.GetUserData(userDataRequest, result =>
                {
                    // A reply without that key leaves cloudFile null.
                    if (result.Data.ContainsKey(_cloudSaveFileId)) cloudFile = result.Data[_cloudSaveFileId];
                    finishedSyncing = true;
                },
                error =>
                {
                    failed = true;
                    finishedSyncing = true;
                    GOTNetworkManager.OnPlayFabError(error);
                });

            // Polls every 0.1 s for the result, which either callback ends.
            while (!finishedSyncing) { yield return new UnityEngine.WaitForSeconds(.1f); }

            // A cloud copy that could not be read is neither loaded nor overwritten.
            if (failed)
                yield break;

            // With no cloud copy yet, the local one is uploaded; this does nothing if there is no
            // local copy either.
            if (cloudFile == null)
            {
                UpdateCloudWithLocal();
                yield break;
            }

            var saveTempData = cloudFile.Value;
            // Text starting with {" is read as JSON; anything else is taken as compressed and
            // unzipped first.
            if (saveTempData.StartsWith("{\""))
            {
                //is json?
                CloudSaveData = JsonUtility.FromJson<Campaign.Logic.CampaignsDTO>(cloudFile.Value);
            }
            else
            {
                // unzip
                var tempSaveDataUnzipped = Zipper.UnzipStringToString(saveTempData);
                CloudSaveData = JsonUtility.FromJson<Campaign.Logic.CampaignsDTO>(tempSaveDataUnzipped);
            }

            // With no local copy, the cloud copy is written to the file and adopted by both
            // fields.
            if (LocalSaveData == null) Save(CloudSaveData);
        }

        public override List<SaveDataCompare> CheckCloudSaveDateTime()
        {
            // A missing copy passes a null stamp, which the base method marks NotExists.
            return CheckCloudSaveDateTime(LocalSaveData == null ? null : LocalSaveData.TimeStemp, CloudSaveData == null ? null : CloudSaveData.TimeStemp);
        }

        public override void UpdateCloudWithLocal()
        {
            if (LocalSaveData == null)
            {
                return;
            }

            GOTNetworkManager.PlayerAccount.UpdateTitleData(_cloudSaveFileId, JsonUtility.ToJson(LocalSaveData), UserDataPermission.Private);
            // Both fields now refer to the same object.
            CloudSaveData = LocalSaveData;
        }

        public override void UpdateLocalWithCloud()
        {
            if (CloudSaveData == null)
            {
                return;
            }

            Save(CloudSaveData);
        }

        public void Save(Campaign.Logic.CampaignsDTO saveData)
        {
            var path = Application.persistentDataPath;
            string filePath = Path.Combine(path, _saveFileName);

            // Written uncompressed, both to the file and to the cloud.
            string saveTempData = JsonUtility.ToJson(saveData);
            File.WriteAllText(filePath, saveTempData);

            if (GOTNetworkManager.IsOnline)
                GOTNetworkManager.PlayerAccount.UpdateTitleData(_cloudSaveFileId, saveTempData, UserDataPermission.Private);

            LocalSaveData = saveData;
            CloudSaveData = saveData;
        }
    }
}
