/*
 * Records one save copy's source, time stamp and comparison result.
 */
using System;

namespace SaveData
{
    public class SaveDataCompare
    {
        public static ISaveItem LatestSaveItem;

        public SaveDataType SaveType;
        public DateTime DateTime;
        public CompareResultType CompareResult;
    }
}
