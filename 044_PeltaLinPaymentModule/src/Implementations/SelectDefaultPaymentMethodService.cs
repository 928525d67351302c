/*
 * Chooses the default payment method for checkout and decides whether to prompt for setting one.
 * The constructor filters the supplied payments into an eligible list and then matches a payment
 * code saved in system settings against that list. Recent usage comes from ticket payment codes
 * over a window of days, cached per day count in a static dictionary shared by every instance. The
 * most frequent eligible code is used only when at least 10 codes remain after filtering, and it
 * drives both the prompt decision and GetFrequentlyUsedPaymentMethod. The time a prompt was shown
 * is saved as a string setting and read back later to space out prompts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 负责选择默认支付方式
    /// </summary>
    class SelectDefaultPaymentMethodService
    {
        /// <summary>
        /// 最近的支付方式编码缓存列表
        /// </summary>
        static Dictionary<int, IEnumerable<int>> _recentPaymentMethodCodeCache = new Dictionary<int, IEnumerable<int>>();

        /// <summary>
        /// 设置仓储
        /// </summary>
        private ISystemSettingRepository _settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();

        /// <summary>
        /// 支付服务列表
        /// </summary>
        private IEnumerable<IPayment> _allPayments = null;

        /// <summary>
        /// 获取最近使用的支付方式编码列表
        /// </summary>
        /// <param name="recentDays"></param>
        /// <param name="useCacheFirst"></param>
        /// <returns></returns>
        public static IEnumerable<int> GetPaymentMethodCodes(int recentDays, bool useCacheFirst)
        {
            // A window shorter than one day is rejected before the cache is touched, so no zero or
            // negative key is ever stored.
            if (recentDays < 1)
            {
                throw new ArgumentOutOfRangeException("recentDays");
            }

            // A filled key is reused until a caller passes useCacheFirst as false, which forces a
            // fresh query for that day count.
            if (useCacheFirst && _recentPaymentMethodCodeCache.ContainsKey(recentDays))
            {
                return _recentPaymentMethodCodeCache[recentDays];
            }

            var repository = ObjectsContainer.GetObject<ITicketPaymentRepository>();
            var now = DateTime.Now;

            // Removing first lets a refresh replace an existing entry; Add alone would throw on a
            // duplicate key.
            _recentPaymentMethodCodeCache.Remove(recentDays);
            // The window ends now and starts recentDays earlier, e.g. 7 gives the last 7×24 hours;
            // a null result is stored as an empty list so callers always get a non-null sequence.
            _recentPaymentMethodCodeCache.Add(recentDays, repository.GetTicketPaymentMethodCodes(now.Subtract(TimeSpan.FromDays(recentDays)), now) ?? new List<int>());
            return _recentPaymentMethodCodeCache[recentDays];
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="allPayments"></param>
        public SelectDefaultPaymentMethodService(IEnumerable<IPayment> allPayments)
        {
            // Null input becomes an empty list, so the eligible list is empty and the default is
            // null instead of throwing.
            this._allPayments = allPayments ?? new List<IPayment>();
            // The eligible list must exist before the settings lookup below, because that lookup
            // searches it.
            this.PaymentsCanBeSelectedByDefault = new ReadOnlyCollection<IPayment>(this.GetPaymentsCanBeSelectedByDefault());

            this.DefaultSelectPaymentMethod = this.GetDefaultSelectPaymentMethodFromLocalSettings();

        }

        /// <summary>
        /// 默认支付方式
        /// </summary>
        public IPayment DefaultSelectPaymentMethod { get; private set; }

        /// <summary>
        /// 是否需要显示设置默认支付方式的提示
        /// </summary>
        /// <param name="recentDays"></param>
        /// <returns></returns>
        public bool NeedRecommendSetDefaultPaymentMethod(int recentDays)
        {
            if (recentDays < 1)
            {
                throw new ArgumentException(string.Format("非法天数：{0}".Localize("PeltaLin.PaymentModule"), recentDays));
            }

            // Once a default exists, no prompt is needed whatever the history.
            if (this.DefaultSelectPaymentMethod != null)
            {
                return false;
            }

            //上次显示提示消息的时间
            var lastTimeShowMessage = this._settingRepository.GetValue(SystemSettingKey.LastTimeToPromptForChangingDefaultPaymentMethod, string.Empty);
            if (!string.IsNullOrEmpty(lastTimeShowMessage))
            {
                DateTime lastTimeShowMessageObj;
                // An unparsable timestamp is treated as if no prompt had been shown.
                if (DateTime.TryParse(lastTimeShowMessage, out lastTimeShowMessageObj))
                {
                    //如果上次显示消息的时间距离现在不超过最近天数，则不显示提示
                    if ((DateTime.Now - lastTimeShowMessageObj).TotalDays <= recentDays)
                    {
                        return false;
                    }
                }
            }

            //如果无法计算最频繁的支付方式则不显示提示
            if (!this.GetFrequentlyUsedPaymentMethodCode(recentDays).HasValue)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 记录显示设置默认支付方式提示的时间
        /// </summary>
        /// <param name="time"></param>
        public void RecordRecommendSetDefaultPaymentMethodTime(DateTime time)
        {
            // Written with culture-dependent ToString and read back in
            // NeedRecommendSetDefaultPaymentMethod with DateTime.TryParse.
            this._settingRepository.Set(SystemSettingKey.LastTimeToPromptForChangingDefaultPaymentMethod, time.ToString());
        }

        /// <summary>
        /// 获取最频繁的支付方式
        /// </summary>
        /// <param name="recentDays"></param>
        /// <returns></returns>
        public IPayment GetFrequentlyUsedPaymentMethod(int recentDays)
        {
            // A fresh list is built from the same filter, so it holds the same payments as
            // PaymentsCanBeSelectedByDefault.
            var payments = this.GetPaymentsCanBeSelectedByDefault();
            var frequentlyUsedPaymentMethodCode = this.GetFrequentlyUsedPaymentMethodCode(recentDays);
            if (frequentlyUsedPaymentMethodCode.HasValue)
            {
                return payments.FirstOrDefault(item =>
                {
                    // A payment package matches when any of its PaymentCodes equals the frequent
                    // code, before its own code is compared.
                    var paymentPackage = item as IPaymentPackage;
                    if (paymentPackage != null && paymentPackage.PaymentCodes != null && paymentPackage.PaymentCodes.Contains(frequentlyUsedPaymentMethodCode.Value))
                    {
                        return true;
                    }
                    return item.GetPaymentCode() == frequentlyUsedPaymentMethodCode.Value;
                });
            }

            return null;
        }

        /// <summary>
        /// 可以设为默认支付的方式列表
        /// </summary>
        public ReadOnlyCollection<IPayment> PaymentsCanBeSelectedByDefault { get; private set; }

        /// <summary>
        /// 外部用该方法来确定可以设置的默认支付方式
        /// </summary>
        /// <returns></returns>
        public List<IPayment> GetPaymentsCanBeSelectedByDefault()
        {
            var payments = new List<IPayment>();
            foreach (var payment in this._allPayments)
            {
                // ICouponCallable payments and PassPayment instances are never offered as
                // defaults.
                if (payment is ICouponCallable || payment is PassPayment)
                {
                    continue;
                }

                payments.Add(payment);
            }

            return payments;
        }

        /// <summary>
        /// 从本地设置中读取默认支付方式
        /// </summary>
        /// <returns></returns>
        IPayment GetDefaultSelectPaymentMethodFromLocalSettings()
        {
            var savedDefaultPaymentMethodString = this._settingRepository.GetValue(SystemSettingKey.DefaultPaymentMethod, string.Empty);
            if (!string.IsNullOrEmpty(savedDefaultPaymentMethodString))
            {
                int paymentCode = 0;
                if (int.TryParse(savedDefaultPaymentMethodString, out paymentCode))
                {
                    // Only GetPaymentCode is compared here, so a package is not matched through
                    // its member codes; a saved code for a payment that is no longer eligible
                    // gives null.
                    return this.PaymentsCanBeSelectedByDefault.FirstOrDefault(item => item.GetPaymentCode() == paymentCode);
                }
            }

            return null;
        }

        /// <summary>
        /// 获取最近最频繁使用的支付方式编码
        /// </summary>
        /// <param name="recentDays"></param>
        /// <returns></returns>
        private int? GetFrequentlyUsedPaymentMethodCode(int recentDays)
        {
            if (recentDays < 1)
            {
                throw new ArgumentException(string.Format("非法天数：{0}".Localize("PeltaLin.PaymentModule"), recentDays));
            }

            // Codes without an eligible payment are dropped before counting, so they never help
            // reach the 10-code threshold. The query is lazy and is re-run by Count and GroupBy.
            var paymentMethodCodes = (GetPaymentMethodCodes(recentDays, useCacheFirst: true) ?? new List<int>()).Where(item => this.PaymentsCanBeSelectedByDefault.Any(payment => payment.GetPaymentCode() == item));

            //若最近支付订单的总数小于10，则不需要显示提示，因为样本少
            if (paymentMethodCodes.Count() < 10)
            {
                return null;
            }

            // Orders groups by size, e.g. codes with six 1s and four 3s put code 1 first; on a
            // tie, the stable sort keeps the code seen first.
            var groupItems = paymentMethodCodes.GroupBy(item => item)
                                               .OrderByDescending(item => item.Count());
            // With at least 10 codes a group always exists here, so the null branch is only a
            // guard.
            var mostItem = groupItems.FirstOrDefault();
            if (mostItem != null)
            {
                return mostItem.Key;
            }

            return null;
        }

    }
}
