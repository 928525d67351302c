/*
 * Reads reminder times from the charge-order repository and keeps two one-shot timers, one daily
 * and one monthly, each of which publishes a reminder and then reschedules itself. A reminder
 * first asks the repository's CheckNotice whether that notice type should be skipped. If not, it
 * fetches expired, unrepaid statistics up to the end of today or of this month, publishes a popup
 * and spoken "ChargeOrder" message, and records a notice history entry. Start must be called to
 * arm the timers, and Stop or Dispose tears them down.
 */
using System;
using PeltaLin.Domain.Repositories;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.MsgFramework.Core.Models;
using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PeltaLin.Domain.Services;
using System.Threading;

namespace PeltaLin.TicketChargeModule.Models
{
    public class ChargeOrderReminderScheduler : IDisposable
    {
        /// <summary>
        /// A period of -1 ms makes every Timer fire only once; repeating is done by building a new
        /// timer in each callback.
        /// </summary>
        public static readonly TimeSpan InfiniteTimeSpan = new TimeSpan(0, 0, 0, 0, -1);
        /// <summary>
        /// Each of the two timers is replaced on every reschedule, and the old instance is disposed
        /// first so only one per kind stays armed.
        /// </summary>
        private Timer dayTimer;
        private Timer monthTimer;
        /// <summary>
        /// Makes Dispose run Stop only the first time.
        /// </summary>
        private bool disposed;

        public void Start()
        {
            var chargeOrderRepository = InstanceFactory.Current.GetInstance<IChargeOrderRepository>();
            var reminderSetting = chargeOrderRepository.GetDebtUser();

            // With no settings nothing is scheduled, and an empty time string leaves just that
            // timer unarmed.
            if (reminderSetting == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(reminderSetting.DayRemindTime))
            {
                this.ScheduleNextDay(reminderSetting.DayRemindTime);
            }

            if (!string.IsNullOrEmpty(reminderSetting.MonthRemindTime))
            {
                this.ScheduleNextMonth(reminderSetting.MonthRemindTime);
            }
        }

        private void ScheduleNextDay(string dayRemindTime)
        {
            var now = DateTime.Now;
            // Only the hour, minute and second of the parsed value are used; they are moved onto
            // today's date.
            var todayTargetTime = Convert.ToDateTime(dayRemindTime);
            var nextRunTime = new DateTime(now.Year, now.Month, now.Day, todayTargetTime.Hour, todayTargetTime.Minute, todayTargetTime.Second);

            // A time equal to now also moves to tomorrow, so the reschedule made just after firing
            // cannot fire again at once. Example: setting "08:30:00" at 09:00 gives tomorrow
            // 08:30, a due time of 23h30m.
            if (nextRunTime <= now)
            {
                nextRunTime = nextRunTime.AddDays(1);
            }

            var dueTime = nextRunTime - now;
            this.dayTimer?.Dispose();
            // The finally keeps the daily chain going even when publishing throws; disposing the
            // firing timer from its own callback is allowed.
            this.dayTimer = new Timer(_ =>
            {
                try
                {
                    this.PublishDayReminder();
                }
                finally
                {
                    this.ScheduleNextDay(dayRemindTime);
                }
            }, null, dueTime, InfiniteTimeSpan);
        }

        private void ScheduleNextMonth(string monthRemindTime)
        {
            var now = DateTime.Now;
            DateTime nextRunTime;

            // The setting is appended after the current year and month and a dash, so it must
            // start with a day of the month; if that text cannot be parsed the monthly timer is
            // simply not armed.
            if (!DateTime.TryParse($"{now:yyyy-MM}-{monthRemindTime}", out nextRunTime))
            {
                return;
            }

            // Once this month's moment has passed, the same day in the next month is tried.
            if (nextRunTime <= now)
            {
                if (!DateTime.TryParse($"{now.AddMonths(1):yyyy-MM}-{monthRemindTime}", out nextRunTime))
                {
                    // Next month lacks the day (e.g. 31 before a 30-day month) and a timer cannot
                    // wait the two months to the one after, so the schedule is made again on the
                    // first day of that month.
                    this.monthTimer?.Dispose();
                    this.monthTimer = new Timer(_ => this.ScheduleNextMonth(monthRemindTime), null, new DateTime(now.Year, now.Month, 1).AddMonths(2) - now, InfiniteTimeSpan);
                    return;
                }
            }

            var dueTime = nextRunTime - now;
            this.monthTimer?.Dispose();
            // As with the daily timer, the finally rearms the monthly timer whether or not
            // publishing succeeds.
            this.monthTimer = new Timer(_ =>
            {
                try
                {
                    this.PublishMonthReminder();
                }
                finally
                {
                    this.ScheduleNextMonth(monthRemindTime);
                }
            }, null, dueTime, InfiniteTimeSpan);
        }

        /// <summary>
        /// Order matters: the skip check comes first, and history is written only after a message
        /// has actually been published.
        /// </summary>
        private void PublishDayReminder()
        {
            var chargeOrderRepository = InstanceFactory.Current.GetInstance<IChargeOrderRepository>();
            var chargeOrderServices = InstanceFactory.Current.GetInstance<IChargeOrderServices>();
            if (chargeOrderRepository.CheckNotice(ChargeOrderNoticeType.DayExpired))
            {
                return;
            }

            var now = DateTime.Now;
            // The query covers everything due up to today at 23:59:59.
            var requestModel = new GetExpiredOrderStatisticsInfoRequestModel
            {
                endTime = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59),
            };

            GetExpiredOrderStatisticsInfoDetail expiredOrderStatisticsInfoDetail;
            string errorMessage;
            // A failed call, a null detail or a zero expired order count all end without
            // publishing or writing history.
            if (!chargeOrderServices.GetExpiredOrderStatisticsInfo(requestModel, out expiredOrderStatisticsInfoDetail, out errorMessage)
                || expiredOrderStatisticsInfoDetail == null
                || expiredOrderStatisticsInfoDetail.expiredNoRefundOrderCount <= 0)
            {
                return;
            }

            // Placeholders are, in order, the number of debtors, the unpaid amount and the unpaid
            // order count.
            var body = string.Format(
                "本日挂账到期提醒，涉及{0}个挂账人，本日到期未还款总金额{1}元，本日到期未还款总笔数{2}笔",
                expiredOrderStatisticsInfoDetail.expiredNoRefundDebtSubjectCount,
                expiredOrderStatisticsInfoDetail.expiredNoRefundMoney,
                expiredOrderStatisticsInfoDetail.expiredNoRefundOrderCount);

            this.Publish(body);
            chargeOrderRepository.AddChargeOrderNoticeHistory(new ChargeOrderNoticeHistory
            {
                NoticeTime = DateTime.Now,
                NoticeType = ChargeOrderNoticeType.DayExpired,
            });
        }

        /// <summary>
        /// Unlike the daily reminder, this one publishes whenever the call succeeds with a detail,
        /// even when every count is zero.
        /// </summary>
        private void PublishMonthReminder()
        {
            var chargeOrderRepository = InstanceFactory.Current.GetInstance<IChargeOrderRepository>();
            var chargeOrderServices = InstanceFactory.Current.GetInstance<IChargeOrderServices>();
            if (chargeOrderRepository.CheckNotice(ChargeOrderNoticeType.MonthExpired))
            {
                return;
            }

            var now = DateTime.Now;
            GetExpiredOrderStatisticsInfoDetail expiredOrderStatisticsInfoDetail;
            string errorMessage;
            var result = chargeOrderServices.GetExpiredOrderStatisticsInfo(new GetExpiredOrderStatisticsInfoRequestModel
            {
                endTime = new DateTime(now.Year, now.Month, 1, 23, 59, 59).AddMonths(1).AddDays(-1),
            }, out expiredOrderStatisticsInfoDetail, out errorMessage);

            if (result && expiredOrderStatisticsInfoDetail != null)
            {
                var body = string.Format(
                    "本月挂账到期提醒，涉及{0}个挂账人，本月到期未还款总金额{1}元，本月到期未还款总笔数{2}笔",
                    expiredOrderStatisticsInfoDetail.expiredNoRefundDebtSubjectCount,
                    expiredOrderStatisticsInfoDetail.expiredNoRefundMoney,
                    expiredOrderStatisticsInfoDetail.expiredNoRefundOrderCount);

                this.Publish(body);
                chargeOrderRepository.AddChargeOrderNoticeHistory(new ChargeOrderNoticeHistory
                {
                    NoticeTime = DateTime.Now,
                    NoticeType = ChargeOrderNoticeType.MonthExpired,
                });
            }
        }

        /// <summary>
        /// The message Type "ChargeOrder" is the one ChargeOrderNoticeHandler.CanHandle accepts;
        /// the body is also used as the spoken text, with popup and speech on and toast off.
        /// </summary>
        private void Publish(string body)
        {
            var notificationService = InstanceFactory.Current.GetInstance<INotificationService>();

            var message = new Message
            {
                Id = Guid.NewGuid(),
                Type = "ChargeOrder",
                SubType = null,
                Title = "账期提醒",
                Body = body,
                TtsText = body,
                Priority = 10,
                BusinessKey = "chargeOrder",
                CreatedAt = DateTimeOffset.Now,
                DelayUntil = null,
            };

            var options = new PublishOptions
            {
                ShowPopup = true,
                ShowToast = false,
                PlayTts = true,
            };
            notificationService.Publish(message, options);
        }

        /// <summary>
        /// Fields are cleared so a later Start builds fresh timers.
        /// </summary>
        public void Stop()
        {
            this.dayTimer?.Dispose();
            this.monthTimer?.Dispose();
            this.dayTimer = null;
            this.monthTimer = null;
        }

        public void Dispose()
        {
            if (this.disposed)
            {
                return;
            }

            this.disposed = true;
            this.Stop();
        }
    }
}
