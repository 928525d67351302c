/*
 * Supplies payment-method lists for checkout, caching two service results in static lists and
 * building a combined list of built-in and third-party methods. The cached getters reload whenever
 * their list is null or empty, so ClearCache only has to empty the lists for the next call to go
 * back to PayMethodSwitchService. Contains answers from the cached list of switched-on codes.
 */
using PosTouch.DAL;
using System.Collections.Generic;
using System.Linq;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch
{
    class PayMethodSwitchManager
    {
        private static List<int> cachePayMethodSwitchByOn;
        private static List<PayMethodSwitch> cachePayMethodSwitchByNew;
        /// <summary>
        /// Clears the cached lists in place rather than dropping them, so a caller still holding a
        /// list returned earlier sees it emptied.
        /// </summary>
        public static void ClearCache()
        {
            cachePayMethodSwitchByOn?.Clear();
            cachePayMethodSwitchByNew?.Clear();
        }

        public static List<int> GetPayMethodSwitchByOn()
        {
            // An empty result counts as not cached, so if the service returns no codes it is
            // queried again on every call.
            if (cachePayMethodSwitchByOn == null || cachePayMethodSwitchByOn.Count == 0)
            {
                cachePayMethodSwitchByOn = PayMethodSwitchService.GetPayMethodSwitchByOn();
            }
            return cachePayMethodSwitchByOn;
        }

        public static List<PayMethodSwitch> GetPayMethodSwitchs(bool enable = true)
        {
            return PayMethodSwitchService.GetPayMethodSwitchs(enable);
        }

        public static List<PayMethodSwitch> GetAllPayMethods(bool isThirdPay)
        {
            List<PayMethodSwitch> lstPay = new List<PayMethodSwitch>();
            // Codes 1 to 3 are added unconditionally; the other entries depend on configuration,
            // existing card rules and the isThirdPay argument.
            lstPay.Add(new PayMethodSwitch { Enable = 1, PayMethodCode = 1, PayMethod = "现金".Localize() });
            lstPay.Add(new PayMethodSwitch { Enable = 1, PayMethodCode = 2, PayMethod = "储值卡".Localize() });
            lstPay.Add(new PayMethodSwitch { Enable = 1, PayMethodCode = 3, PayMethod = "银联卡".Localize() });
            // Code 19 needs both the user config switch set to "1" and an existing shopping card
            // rule.
            if (ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(UserConfigKeys.IsAllowBuyShoppingCard, "1") && ShoppingCardRuleManager.IsExistsRule)
            {
                lstPay.Add(new PayMethodSwitch { Enable = 1, PayMethodCode = 19, PayMethod = "购物卡".Localize() });
            }
            if (PrepaidCardManager.IsExistsPrepaidCardRule())
            {
                lstPay.Add(new PayMethodSwitch { Enable = 1, PayMethodCode = 48, PayMethod = "预付卡".Localize() });
            }
            // Third-party methods come from the service's enabled switches and are appended after
            // the built-in ones.
            if (isThirdPay)
            {
                lstPay.AddRange(GetPayMethodSwitchs(true));
            }

            if (PosClientContextWelvebex.Enabled)
            {
                lstPay = lstPay.Where(o => o.PayMethodCode != -1363 &&
                                           o.PayMethodCode != -1504 &&
                                           o.PayMethodCode != -2042 && o.PayMethodCode != -701).ToList();
            }

            // Methods whose name ends with ".device" are removed from the result; a null PayMethod
            // would throw here.
            lstPay = lstPay.Where(o => o.PayMethod.EndsWith(".device") == false).ToList();

            return lstPay;
        }

        /// <summary>
        /// 获取结算打单支付方式配置
        /// </summary>
        /// <returns></returns>
        public static List<PayMethodSwitch> GetPayMethodSwitchForNew()
        {
            if (cachePayMethodSwitchByNew == null || cachePayMethodSwitchByNew.Count == 0)
            {
                cachePayMethodSwitchByNew = PayMethodSwitchService.GetPayMethodSwitchForNew();
            }
            return cachePayMethodSwitchByNew;
        }

        public static bool Contains(int payMethodCode)
        {
            return GetPayMethodSwitchByOn()?.Contains(payMethodCode) ?? false;
        }

        public static PayMethodSwitch GetPayMethodSwitchByPayMethodCode(int payMethodCode)
        {
            return PayMethodSwitchService.GetPayMethodSwitchByPayMethodCode(payMethodCode);
        }
    }
}
