using System;

namespace cn.dalrerio.peltalin.checkout.discount.rule.promotion
{
    /// <summary>
    /// Held in no part; written from its caller, the product selector's choice of the period-time
    /// menu (ProductCategorySelector): a menu applies while the current time satisfies its cron
    /// expression. The expressions are Quartz-style (seconds minutes hours day-of-month month
    /// day-of-week [year], with ? L W #), matched by Quartz.NET's CronExpression.
    /// </summary>
    public static class PromotionUtils
    {
        /// <summary>
        /// True when date satisfies cronExpression (to the second); false for an empty or invalid
        /// expression. A null timeZone means the till's local time.
        /// </summary>
        public static bool isDateConformToExpression(DateTime date, string cronExpression, TimeZoneInfo timeZone)
        {
            if (string.IsNullOrWhiteSpace(cronExpression) || !Quartz.CronExpression.IsValidExpression(cronExpression))
            {
                return false;
            }
            var expression = new Quartz.CronExpression(cronExpression) { TimeZone = timeZone ?? TimeZoneInfo.Local };
            var second = new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second, date.Kind);
            return expression.IsSatisfiedBy(new DateTimeOffset(second));
        }
    }
}
