using System;
using System.Collections.Generic;
using System.Globalization;

namespace SaveData
{
    public abstract class SaveDataBase : ISaveItem
    {
        public abstract List<SaveDataCompare> CheckCloudSaveDateTime();
        public abstract void UpdateCloudWithLocal();
        public abstract void UpdateLocalWithCloud();

        /// <summary>
        /// The first string is the local timestamp and the second the cloud one. Each must match
        /// the configured DateTimeFormat or ParseExact throws.
        /// </summary>
        protected List<SaveDataCompare> CheckCloudSaveDateTime(string localTimeStemp, string cloudTimeStemp)
        {
            // Records which save item was compared last, in static state shared across all
            // instances.
            SaveDataCompare.LatestSaveItem = this;

            var result = new List<SaveDataCompare> { new SaveDataCompare(), new SaveDataCompare() };
            SaveDataCompare localResult = result[0];
            SaveDataCompare cloudResult = result[1];


            if (string.IsNullOrEmpty(localTimeStemp))
            {
                localResult.CompareResult = CompareResultType.NotExists;
            }
            else
            {
                localResult.DateTime = DateTime.ParseExact(localTimeStemp, Singleton<GameConfiguration>.Instance.DateTimeFormat, CultureInfo.InvariantCulture);
                localResult.SaveType = SaveDataType.Local;
            }

            if (string.IsNullOrEmpty(cloudTimeStemp))
            {
                cloudResult.CompareResult = CompareResultType.NotExists;
            }
            else
            {
                cloudResult.DateTime = DateTime.ParseExact(cloudTimeStemp, Singleton<GameConfiguration>.Instance.DateTimeFormat, CultureInfo.InvariantCulture);
                cloudResult.SaveType = SaveDataType.Cloud;
            }

            // in case that cloud and local saved data do not exist, do nothing
            if (localResult.CompareResult == CompareResultType.NotExists && cloudResult.CompareResult == CompareResultType.NotExists)
                return result;
            // in case that cloud saved data exists, but local does not
            // in case that cloud saved data's datetime is larger than local's
            if (DateTime.Compare(localResult.DateTime, cloudResult.DateTime) < 0)
            {
                localResult.CompareResult = CompareResultType.Older;
                cloudResult.CompareResult = CompareResultType.Newest;

                return result;
            }

            //in case that local saved data exists, but cloud does not
            //in case that cloud saved data's datetime is lower than local's
            if (DateTime.Compare(localResult.DateTime, cloudResult.DateTime) > 0)
            {
                localResult.CompareResult = CompareResultType.Newest;
                cloudResult.CompareResult = CompareResultType.Older;

                return result;
            }

            // Compare has already returned for less and greater, so this never returns here and
            // equal times reach Same.
            if (DateTime.Compare(localResult.DateTime, cloudResult.DateTime) != 0)
            {
                return result;
            }

            localResult.CompareResult = CompareResultType.Same;
            cloudResult.CompareResult = CompareResultType.Same;

            return result;
        }
    }
}
