/*
 * Limits reversal by ticket age, using the local clock read once. In retail, a positive
 * CancelTicketDaysLimit for the current cashier rejects tickets older than that many days. In
 * retail or dining, a config flag of "0" rejects tickets dated before the start of the current
 * month.
 */
using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.TicketModule.Models
{
    internal class TimeLimitReverseCondition : TicketReverseConditionBase
    {
        private IUserConfigRepository _userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);

        protected override bool CheckCore(TicketReverseServiceRequestModel data, out string message)
        {
            message = string.Empty;
            var curDt = DateTime.Now;
            if (PosClientContext.IndustryVersion == IndustryVersion.Retail)
            {
                var cashierExtBll = ObjectsContainer.GetObject<ICashierRepository>(false);

                // A missing cashier extension, or a null or zero limit, skips the day check.
                var cashierExt = cashierExtBll.GetCashierExt(SecurityContext.Cashier.UId);
                if (cashierExt != null &&
                    (cashierExt.CancelTicketDaysLimit != null && cashierExt.CancelTicketDaysLimit > 0))
                {
                    // TotalDays is fractional: with a limit of 3, a ticket 3.5 days old fails and
                    // one 2.9 days old passes.
                    if ((curDt - data.TicketSource.Datetime).TotalDays > cashierExt.CancelTicketDaysLimit)
                    {
                        message = string.Format("{0}日前单据不允许反结账，请使用退货流程！".Localize(), cashierExt.CancelTicketDaysLimit);
                        return false;
                    }
                }
            }

            if (PosClientContext.IndustryVersion == IndustryVersion.Retail
                || PosClientContext.IndustryVersion == IndustryVersion.DiningIndustry)
            {
                // The month starts at midnight on the first, so a ticket from the last minute of
                // the previous month is rejected while one stamped exactly at that midnight
                // passes.
                if (_userConfigRepository.GetValue(UserConfigKeys.POS_SYSPRM_ALLOW_OPERATION_BEFORE_MONTH_TICKET_FLAG) == "0"
                    && (data.TicketSource.Datetime < new DateTime(curDt.Year, curDt.Month, 1, 0, 0, 0)))
                {
                    message = "本月以前单据不允许反结账，请使用退货流程！".Localize();
                    return false;
                }
            }

            return true;
        }
    }
}
