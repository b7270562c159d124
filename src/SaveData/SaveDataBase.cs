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
        protected List<SaveDataCompare> CheckCloudSaveDateTime(string timeStempString1, string timeStempString2)
        {
            // Records which save item was compared last, in static state shared across all
            // instances.
            SaveDataCompare.LatestSaveItem = this;

            var result = new List<SaveDataCompare> { new SaveDataCompare(), new SaveDataCompare() };
            SaveDataCompare compareResult1 = result[0];
            SaveDataCompare compareResult2 = result[1];


            if (string.IsNullOrEmpty(timeStempString1))
            {
                compareResult1.CompareResult = CompareResultType.NotExists;
            }
            else
            {
                compareResult1.DateTime = DateTime.ParseExact(timeStempString1, Singleton<GameConfiguration>.Instance.DateTimeFormat, CultureInfo.InvariantCulture);
                compareResult1.SaveType = SaveDataType.Local;
            }

            if (string.IsNullOrEmpty(timeStempString2))
            {
                compareResult2.CompareResult = CompareResultType.NotExists;
            }
            else
            {
                compareResult2.DateTime = DateTime.ParseExact(timeStempString2, Singleton<GameConfiguration>.Instance.DateTimeFormat, CultureInfo.InvariantCulture);
                compareResult2.SaveType = SaveDataType.Cloud;
            }

            // in case that cloud and local saved data do not exist, do nothing
            if (compareResult1.CompareResult == CompareResultType.NotExists && compareResult2.CompareResult == CompareResultType.NotExists)
                return result;
            // in case that cloud saved data exists, but local does not
            // in case that cloud saved data's datetime is larger than local's
            if (DateTime.Compare(compareResult1.DateTime, compareResult2.DateTime) < 0)
            {
                compareResult1.CompareResult = CompareResultType.Older;
                compareResult2.CompareResult = CompareResultType.Newest;

                return result;
            }

            //in case that local saved data exists, but cloud does not
            //in case that cloud saved data's datetime is lower than local's
            if (DateTime.Compare(compareResult1.DateTime, compareResult2.DateTime) > 0)
            {
                compareResult1.CompareResult = CompareResultType.Newest;
                compareResult2.CompareResult = CompareResultType.Older;

                return result;
            }

            // Compare has already returned for less and greater, so this never returns here and
            // equal times reach Same.
            if (DateTime.Compare(compareResult1.DateTime, compareResult2.DateTime) != 0)
            {
                return result;
            }

            compareResult1.CompareResult = CompareResultType.Same;
            compareResult2.CompareResult = CompareResultType.Same;

            return result;
        }
    }
}
