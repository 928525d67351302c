/*
 * Computes an optional lower bound on cashier query dates from a JSON user setting, and applies it
 * only when the industry version is Baking. GetLimitMonths reads and validates the setting.
 * GetMinimumDate turns its month count into the first day of the month that many months before
 * today. Clamp lifts any earlier date up to that bound. A disabled, blank, malformed or unreadable
 * setting means no limit at all.
 */
using System;
using Newtonsoft.Json;
using PeltaLin.Domain;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;

namespace PeltaLin.Domain.Objects
{
    public static class CashierQueryRangeLimit
    {
        public static DateTime? GetMinimumDate()
        {
            var limitMonths = GetLimitMonths();
            if (!limitMonths.HasValue)
            {
                return null;
            }

            // For a limit of 3 on any day in May, the bound becomes February 1 of the same year,
            // with no time part.
            var minDate = DateTime.Today.AddMonths(-limitMonths.Value);
            return new DateTime(minDate.Year, minDate.Month, 1);
        }

        public static int? GetLimitMonths()
        {
            if (PosClientContext.IndustryVersion != IndustryVersion.Baking)
            {
                return null;
            }

            try
            {
                var userConfigRepository = PeltaLin.Infrastructure.ObjectsContainer.GetObject<IUserConfigRepository>();
                var configText = userConfigRepository.GetValue(UserConfigKeys.CashierQueryRangeLimit);
                if (string.IsNullOrWhiteSpace(configText))
                {
                    return null;
                }

                var config = JsonConvert.DeserializeObject<QueryRangeConfig>(configText);
                int months;
                // Only enable "1" together with limitTimeType "1" and a positive whole month count
                // produce a limit.
                if (config == null || config.enable != "1" || config.limitTimeType != "1"
                    || !int.TryParse(config.limitTimeValue, out months) || months <= 0)
                {
                    return null;
                }

                return months;
            }
            catch
            {
                return null;
            }
        }

        public static DateTime Clamp(DateTime value)
        {
            var minDate = GetMinimumDate();
            return minDate.HasValue && value < minDate.Value ? minDate.Value : value;
        }

        private class QueryRangeConfig
        {
            public string enable { get; set; }

            public string limitTimeValue { get; set; }

            public string limitTimeType { get; set; }
        }
    }
}
