using System.Collections.Generic;

namespace SaveData
{
    /// <summary>
    /// A save kept both on this device and in the cloud.
    /// </summary>
    public interface ISaveItem
    {
        List<SaveDataCompare> CheckCloudSaveDateTime();
        void UpdateCloudWithLocal();
        void UpdateLocalWithCloud();
    }
}
