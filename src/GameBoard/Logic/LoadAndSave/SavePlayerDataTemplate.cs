/*
 * Serializable record of one seat; Color is text parsed into four floats, and AiType is an enum
 * name.
 */
using System;

using UnityEngine;

namespace GameBoard.Logic.LoadAndSave
{
    [System.Serializable]
    public class SavePlayerDataTemplate
    {
        public int PlayerId;

        public bool IsAi;

        public string AiType = string.Empty;
        public string Color = string.Empty;
        public string PlayFabId = string.Empty;
        public string AvatarId = string.Empty;
    }
}
