/*
 * Polls on a WinForms timer every 30 seconds and, once the configured daily handover time has
 * passed, invokes the callback given to the constructor. Check does all the work: it tracks the
 * signed-in cashier, skips while a handover or exit is in progress, rereads the user config on
 * each tick, and recomputes the due time only when the config text changes or no time is
 * scheduled. After firing, the due time moves forward one day from the stored value rather than
 * being recomputed from the clock. Start must be called to begin ticking, and Dispose stops the
 * timer and detaches the handler.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Windows.Forms;

using PeltaLin;
using static PeltaLin.LocalizeExtensions;
namespace PosTouch.CommonUtility
{
    /// <summary>
    /// 凌晨强制交接班监控器
    /// </summary>
    public class ForceHandoverMonitor : IDisposable
    {
        private readonly Action forceHandoverAction;
        private readonly Timer timer = new Timer();
        /// <summary>
        /// DateTime.MaxValue means no time is scheduled, and Check treats it as the signal to
        /// compute a fresh due time.
        /// </summary>
        private DateTime nextForceHandoverTime = DateTime.MaxValue;
        private string forceHandoverConfigValue = string.Empty;
        private string forceHandoverTimeText = "00:00";
        /// <summary>
        /// Holds the cashier Check last saw; a different UId triggers Reset, so a new shift starts
        /// with no cached schedule.
        /// </summary>
        private long cashierUid = 0;
        /// <summary>
        /// Set by ExecuteForceHandover around the callback so that a tick arriving while the
        /// callback runs does nothing.
        /// </summary>
        private bool isExecuting = false;

        public ForceHandoverMonitor(Action forceHandoverAction)
        {
            this.forceHandoverAction = forceHandoverAction;
            // 30 000 ms, so a handover can fire up to about 30 seconds after the configured
            // minute.
            timer.Interval = 30 * 1000;
            timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// 开始监控
        /// </summary>
        public void Start()
        {
            // Clears any cached schedule so that the first Check recomputes the due time from the
            // current config.
            Reset();
            timer.Start();
        }

        /// <summary>
        /// 停止监控
        /// </summary>
        public void Stop()
        {
            timer.Stop();
        }

        /// <summary>
        /// 重置计算时间
        /// </summary>
        public void Reset()
        {
            cashierUid = Cashier.Current.UId;
            forceHandoverConfigValue = string.Empty;
            forceHandoverTimeText = "00:00";
            nextForceHandoverTime = DateTime.MaxValue;
            isExecuting = false;
        }

        /// <summary>
        /// 开启凌晨强制交接班后，每天指定时间点强制交接班
        /// </summary>
        public void Check()
        {
            try
            {
                long currentCashierUid = Cashier.Current.UId;
                // With no cashier signed in, all cached state is cleared and nothing fires, so a
                // later login starts fresh.
                if (currentCashierUid <= 0)
                {
                    cashierUid = 0;
                    forceHandoverConfigValue = string.Empty;
                    forceHandoverTimeText = "00:00";
                    nextForceHandoverTime = DateTime.MaxValue;
                    isExecuting = false;
                    return;
                }

                if (cashierUid != currentCashierUid)
                {
                    // Reset reads Cashier.Current.UId itself, and the assignment pins the value
                    // already checked above.
                    Reset();
                    cashierUid = currentCashierUid;
                }

                // The schedule is kept untouched here, so the next tick re-evaluates once handover
                // or exit has finished.
                if (isExecuting ||
                    PosClientContext.ApplicationState == ApplicationState.Handover || PosClientContext.ApplicationState == ApplicationState.Exit)
                {
                    return;
                }

                // When the feature is off, the due time is cleared, so turning it back on later
                // recomputes from the clock instead of firing for a past time.
                if (!TryGetForceHandoverConfig(out string configValue, out TimeSpan handoverTime, out string handoverTimeText))
                {
                    forceHandoverConfigValue = configValue;
                    forceHandoverTimeText = handoverTimeText;
                    nextForceHandoverTime = DateTime.MaxValue;
                    return;
                }

                // The due time is recomputed only on a change, because recomputing after today's
                // time has passed would push it to tomorrow before it could fire.
                if ((forceHandoverConfigValue != configValue) ||
                    (forceHandoverTimeText != handoverTimeText) ||
                    (nextForceHandoverTime == DateTime.MaxValue))
                {
                    forceHandoverConfigValue = configValue;
                    forceHandoverTimeText = handoverTimeText;
                    nextForceHandoverTime = GetNextForceHandoverTime(handoverTime);
                }

                if (DateTime.Now < nextForceHandoverTime)
                {
                    return;
                }

                // Advancing from the stored time rather than from now means a 00:00 handover that
                // fires at 00:00:25 is next due at 00:00 tomorrow.
                nextForceHandoverTime = nextForceHandoverTime.AddDays(1);
                ExecuteForceHandover();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("凌晨强制交接班检查失败：".Localize() + ex);
            }
        }

        private void ExecuteForceHandover()
        {
            if (isExecuting)
            {
                return;
            }

            isExecuting = true;
            try
            {
                // Exceptions from the callback are logged and not rethrown, so the timer keeps
                // ticking and the guard is cleared in finally.
                forceHandoverAction?.Invoke();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("凌晨强制交接班执行失败：".Localize() + ex);
            }
            finally
            {
                isExecuting = false;
            }
        }

        private bool TryGetForceHandoverConfig(out string configValue, out TimeSpan handoverTime, out string handoverTimeText)
        {
            configValue = string.Empty;
            handoverTime = TimeSpan.Zero;
            handoverTimeText = "00:00";

            IUserConfigRepository userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
            // A null value becomes empty, and the value is trimmed, so " 0 " also counts as
            // disabled.
            configValue = (userConfigRepository.GetValue(UserConfigKeys.ForceHandoverInShifts) ?? string.Empty).Trim();

            // configValue is still returned on this path, so Check can cache it.
            if (string.IsNullOrEmpty(configValue) || configValue == "0")
            {
                return false;
            }

            string handoverTimeValue = configValue;
            // A bare "1" enables the feature at 00:00, because handoverTime keeps its zero
            // default.
            if (configValue != "1")
            {
                // Accepts "1|hh:mm", "1,hh:mm" or "1;hh:mm", and the first separator that yields
                // exactly two parts with a leading "1" wins; if none match, the whole value is
                // parsed as a time, so "06:30" alone also works.
                string[] separators = { "|", ",", ";" };
                foreach (string separator in separators)
                {
                    string[] parts = configValue.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 2 && parts[0].Trim() == "1")
                    {
                        handoverTimeValue = parts[1].Trim();
                        break;
                    }
                }

                // An unparseable time still enables the feature, at midnight, and the raw value is
                // logged.
                if (!TryParseForceHandoverTime(handoverTimeValue, out handoverTime))
                {
                    LoggerFactory.GetLogger().Info(string.Format("强制交接班时间配置[{0}]无效，已按00:00处理。".Localize(), configValue));
                    handoverTime = TimeSpan.Zero;
                }
            }

            // For example, 6:30 becomes "06:30"; Check compares this text to detect config
            // changes.
            handoverTimeText = handoverTime.ToString(@"hh\:mm");
            return true;
        }

        private bool TryParseForceHandoverTime(string configValue, out TimeSpan handoverTime)
        {
            handoverTime = TimeSpan.Zero;
            // Requiring a colon keeps TimeSpan.TryParse from reading a bare number such as "6" as
            // six days.
            if (string.IsNullOrEmpty(configValue) || !configValue.Contains(":"))
            {
                return false;
            }

            if (!TimeSpan.TryParse(configValue, out handoverTime))
            {
                return false;
            }

            // Rejects anything outside one day, such as "1.02:00", which TimeSpan parses as one
            // day and two hours.
            return handoverTime >= TimeSpan.Zero && handoverTime < TimeSpan.FromDays(1);
        }

        private DateTime GetNextForceHandoverTime(TimeSpan handoverTime)
        {
            DateTime now = DateTime.Now;
            DateTime handoverTimeToday = now.Date.Add(handoverTime);
            // Uses a strict comparison, so at exactly the configured time, or with 08:00
            // configured at 10:00, the next due time is tomorrow.
            if (now < handoverTimeToday)
            {
                return handoverTimeToday;
            }
            return handoverTimeToday.AddDays(1);
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            Check();
        }

        /// <summary>
        /// 释放凌晨强制交接班监控器
        /// </summary>
        public void Dispose()
        {
            timer.Stop();
            timer.Tick -= Timer_Tick;
            timer.Dispose();
        }
    }
}
