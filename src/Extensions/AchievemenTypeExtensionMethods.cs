/*
 * Maps achievement values to string ids. The six VP values become their number followed by VP, so
 * VP100 gives 100VP.
 */
namespace Extensions
{
    public static class AchievemenTypeExtensionMethods
    {
        public static string GetStringAchievementId(this AchievementType element)
        {
            switch (element)
            {
                case AchievementType.VP100:
                    return "100VP";
                case AchievementType.VP200:
                    return "200VP";
                case AchievementType.VP300:
                    return "300VP";
                case AchievementType.VP400:
                    return "400VP";
                case AchievementType.VP500:
                    return "500VP";
                case AchievementType.VP1000:
                    return "1000VP";
                // Any other value falls back to its enum name from ToString.
                default:
                    return element.ToString();
            }
        }

    }
}
