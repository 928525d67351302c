/*
 * Decides whether saved AI return-to-main-view hours need a one-time migration, and whether a
 * given hour falls inside the return window. ShouldMigrate reports a migration only when the saved
 * marker is not "1" and the saved range still equals the old default of 5 to 9, with empty values
 * counting as those defaults. IsReturnMainViewTime parses the saved hours, falling back to 0 and
 * 9, and tests the current hour against a half-open range.
 */
namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// AI 超时返回主界面的设置兼容迁移和时间判断策略。
    /// </summary>
    public static class AIReturnMainViewTimePolicy
    {
        /// <summary>
        /// 首次升级迁移完成标记。
        /// </summary>
        public const string CurrentMigrationVersion = "1";

        /// <summary>
        /// 默认关闭时导出的旧默认开始小时。
        /// </summary>
        public const string OldDefaultBeginTime = "5";

        /// <summary>
        /// 默认关闭时导出的新默认开始小时。
        /// </summary>
        public const string DefaultBeginTime = "0";

        /// <summary>
        /// 默认关闭时导出的结束小时。
        /// </summary>
        public const string DefaultEndTime = "9";

        /// <summary>
        /// 判断是否需要补齐默认开始小时。
        /// </summary>
        /// <param name="migrationVersion">已保存的迁移版本。</param>
        /// <param name="beginTime">已保存的开始小时。</param>
        /// <param name="endTime">已保存的结束小时。</param>
        /// <returns>需要补齐时返回 true。</returns>
        public static bool ShouldMigrate(string migrationVersion, string beginTime, string endTime)
        {
            // Once the marker equals "1", migration never runs again, whatever the saved hours
            // are.
            if (migrationVersion == CurrentMigrationVersion)
            {
                return false;
            }

            // Empty values count as the old defaults. For example, begin null with end "9"
            // normalizes to "5" and "9" and returns true, while begin "6" returns false.
            string normalizedBeginTime = string.IsNullOrEmpty(beginTime) ? OldDefaultBeginTime : beginTime;
            string normalizedEndTime = string.IsNullOrEmpty(endTime) ? DefaultEndTime : endTime;
            return normalizedBeginTime == OldDefaultBeginTime && normalizedEndTime == DefaultEndTime;
        }

        /// <summary>
        /// 判断当前小时是否落在允许返回主界面的时间范围内。
        /// </summary>
        /// <param name="currentHour">当前小时。</param>
        /// <param name="beginTime">开始小时。</param>
        /// <param name="endTime">结束小时。</param>
        /// <returns>允许返回时返回 true。</returns>
        public static bool IsReturnMainViewTime(int currentHour, string beginTime, string endTime)
        {
            int beginHour = ParseHour(beginTime, int.Parse(DefaultBeginTime));
            int endHour = ParseHour(endTime, int.Parse(DefaultEndTime));
            // The range is half-open. With begin 0 and end 9, hours 0 to 8 pass and 9 fails. If
            // begin is not below end, no hour passes.
            return beginHour <= currentHour && currentHour < endHour;
        }

        /// <summary>
        /// 解析小时字符串；无法解析或超出范围时使用默认值。
        /// </summary>
        /// <param name="value">小时字符串。</param>
        /// <param name="defaultValue">默认小时。</param>
        /// <returns>小时。</returns>
        private static int ParseHour(string value, int defaultValue)
        {
            int hour;
            // Non-numeric text and out-of-range values such as "24" or "-1" fall back to the
            // default instead of throwing.
            if (!int.TryParse(value, out hour) || hour < 0 || hour > 23)
            {
                return defaultValue;
            }

            return hour;
        }
    }
}
