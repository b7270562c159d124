/*
 * Keeps one board save slot as JSON in a file under the app's persistent data folder and mirrors
 * it to the player's data on the server. The constructor reads the file once. Save writes the
 * file, replaces the held local copy, then uploads it, so callers need no separate upload.
 * UpdateLocalWithCloud writes the cloud copy back through Save. CheckCloudSaveDateTime hands the
 * two time stamps to the base comparison.
 */
using System.Collections.Generic;
using System.IO;
using GameBoard.Logic.LoadAndSave;
using PlayFab.ClientModels;
using UnityEngine;

namespace SaveData
{
    /// <summary>
    /// A board save slot: a file under persistentDataPath, copied to the player's data on the
    /// server when online.
    /// </summary>
    public class SaveDataBoard : SaveDataBase
    {
        private readonly string _saveFileName;
        private readonly string _cloudSaveFileId;
        public SaveDataTemplate LocalSaveData;
        public SaveDataTemplate CloudSaveData;

        public SaveDataBoard(SaveType type, string saveFileName, string cloudSaveFileId)
        {
            Type = type;
            _saveFileName = saveFileName;
            _cloudSaveFileId = cloudSaveFileId;

            var filePath = Path.Combine(Application.persistentDataPath, _saveFileName);
            // A missing or empty file leaves LocalSaveData null, and UpdateCloudWithLocal then
            // uploads nothing.
            var saveTemp = File.Exists(filePath) ? File.ReadAllText(filePath) : string.Empty;
            LocalSaveData = string.IsNullOrEmpty(saveTemp) ? null : JsonUtility.FromJson<SaveDataTemplate>(saveTemp);
        }

        public SaveType Type { get; private set; }

        public override List<SaveDataCompare> CheckCloudSaveDateTime()
        {
            // A side with no save passes a null time stamp.
            return CheckCloudSaveDateTime(LocalSaveData == null ? null : LocalSaveData.TimeStemp, CloudSaveData == null ? null : CloudSaveData.TimeStemp);
        }

        public override void UpdateCloudWithLocal()
        {
            // With nothing local or while offline, the cloud copy is left as it was.
            if (LocalSaveData == null || GOTNetworkManager.IsOnline == false)
            {
                return;
            }

            GOTNetworkManager.PlayerAccount.UpdateTitleData(_cloudSaveFileId, JsonUtility.ToJson(LocalSaveData), UserDataPermission.Private);
            // The cloud field now refers to the same object as the local one, not a copy of it.
            CloudSaveData = LocalSaveData;
        }

        public override void UpdateLocalWithCloud()
        {
            if (CloudSaveData == null)
            {
                return;
            }

            // Save writes the file and, when online, uploads the same data again.
            Save(CloudSaveData);
        }

        public void Save(SaveDataTemplate saveData)
        {
            File.WriteAllText(Path.Combine(Application.persistentDataPath, _saveFileName), JsonUtility.ToJson(saveData));
            LocalSaveData = saveData;
            UpdateCloudWithLocal();
        }
    }
}
