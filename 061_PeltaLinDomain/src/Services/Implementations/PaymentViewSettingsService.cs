/*
 * Maps PaymentViewSettings onto keys of the system setting repository and back. ReadSettings
 * builds a fresh object from stored strings, and a flag is true only when its value is exactly
 * "1". SaveSettings runs IsSettingsValid, writes each field it persists as a string and raises
 * SettingsChanged. Flags are written as "1"/"0" and discount rates as comma-joined text, so both
 * methods must agree on keys and formats.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    public class PaymentViewSettingsService : IPaymentViewSettingsService
    {
        /// <summary>
        /// Resolved once per service instance at construction; every read and write below goes
        /// through it.
        /// </summary>
        private ISystemSettingRepository _settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);

        public event EventHandler<SettingsChangedEventArgs> SettingsChanged;

        #region IPaymentViewSettingsService Members

        /// <summary>
        /// Returns a new object on each call, or null when any step throws, so callers must handle
        /// null.
        /// </summary>
        public PaymentViewSettings ReadSettings()
        {
            try
            {
                PaymentViewSettings settings = new PaymentViewSettings();

                // 读取品牌显示设置
                settings.DisplayBrandBoxEnabled = _settingRepository.GetValue(SystemSettingKey.DisplayPaymentBrandBoxEnabled, "") == "1";

                // 读取品牌设置
                settings.AutomaticallyGenerateBrandEnabled = _settingRepository.GetValue(SystemSettingKey.AutomaticallyGenerateBrand, "") == "1";

                // Brand strings come back as stored, or "" when the key is missing; no length
                // check is applied on read.
                settings.BrandPrefix = _settingRepository.GetValue(SystemSettingKey.BrandPrefix, "");

                settings.BrandMinValue = _settingRepository.GetValue(SystemSettingKey.BrandMinValue, "");

                settings.BrandMaxValue = _settingRepository.GetValue(SystemSettingKey.BrandMaxValue, "");

                // 读取订单来源设置
                settings.IsDine = _settingRepository.GetValue(SystemSettingKey.DineEnabled, "") == "1";

                settings.IsTakeOut = _settingRepository.GetValue(SystemSettingKey.TakeoutEnabled, "") == "1";

                // IsDelivery is backed by the BookingEnabled key, and SaveSettings writes the same
                // key.
                settings.IsDelivery = _settingRepository.GetValue(SystemSettingKey.BookingEnabled, "") == "1";

                // 读取打印设置
                settings.PrintTicketEnabled = _settingRepository.GetValue(SystemSettingKey.PrintBillEnable, "") == "1";

                // 读取反馈二维码设置
                settings.DisplayFeedbackQRCodeOnTicketEnabled = _settingRepository.GetValue(SystemSettingKey.DisplayFeedbackQRCodeOnTicket, "") == "1";

                // 读取服务提醒设置
                settings.RemindToSelectGuiderEnabled = _settingRepository.GetValue(SystemSettingKey.RemindToSelectGuider, "") == "1";

                // 读取同步客户端点单设置
                settings.SyncSubmitCustomerOrderEnabled = _settingRepository.GetValue(SystemSettingKey.SyncSubmitCustomerOrderEnabled, "") == "1";

                // 读取数字键盘输入开关设置
                settings.NumericKeyboardEnabled = _settingRepository.GetValue(SystemSettingKey.NumericKeyboardEnabled, "") == "1";

                // 读取折扣率设置
                string discountRatesString = _settingRepository.GetValue(SystemSettingKey.CustomOrderDiscountRates, "") ?? "";
                // An empty stored value splits into one empty entry that fails to parse, giving an
                // empty set rather than null.
                string[] rateStrings = discountRatesString.Split(',');
                HashSet<decimal> discountRates = new HashSet<decimal>();
                foreach (string rateStr in rateStrings)
                {
                    decimal rate;
                    // Entries that do not parse are dropped silently; e.g. stored "90,abc,85,90"
                    // yields {90, 85}, with the repeated 90 collapsing in the set.
                    if (decimal.TryParse(rateStr, out rate))
                    {
                        discountRates.Add(rate);
                    }
                }
                settings.CustomOrderDiscountRates = discountRates ?? new HashSet<decimal>();

                return settings;
            }
            catch (Exception)
            {
                // 出错时返回null
            }

            // Reached only through the catch block, so a partly filled object is never returned.
            return null;
        }

        /// <summary>
        /// Returns false without writing anything when settings is null or fails validation. The
        /// validation message is discarded, so callers who need it must call IsSettingsValid
        /// themselves.
        /// </summary>
        public bool SaveSettings(PaymentViewSettings settings)
        {
            if (settings == null)
            {
                return false;
            }

            string errorMessage = "";
            if(!IsSettingsValid(settings,out errorMessage))
            {
                return false;
            }

            // 保存品牌显示设置
            _settingRepository.Set(SystemSettingKey.DisplayPaymentBrandBoxEnabled, settings.DisplayBrandBoxEnabled ? "1" : "0", "");

            // 保存品牌设置
            _settingRepository.Set(SystemSettingKey.AutomaticallyGenerateBrand, settings.AutomaticallyGenerateBrandEnabled ? "1" : "0", "");

            _settingRepository.Set(SystemSettingKey.BrandPrefix, settings.BrandPrefix, "");

            _settingRepository.Set(SystemSettingKey.BrandMinValue, settings.BrandMinValue, "");

            _settingRepository.Set(SystemSettingKey.BrandMaxValue, settings.BrandMaxValue, "");

            // 保存订单来源设置
            _settingRepository.Set(SystemSettingKey.DineEnabled, settings.IsDine ? "1" : "0", "");

            _settingRepository.Set(SystemSettingKey.TakeoutEnabled, settings.IsTakeOut ? "1" : "0", "");

            _settingRepository.Set(SystemSettingKey.BookingEnabled, settings.IsDelivery ? "1" : "0", "");

            // 保存打印设置
            _settingRepository.Set(SystemSettingKey.PrintBillEnable, settings.PrintTicketEnabled ? "1" : "0", "");

            // 保存反馈二维码设置
            _settingRepository.Set(SystemSettingKey.DisplayFeedbackQRCodeOnTicket, settings.DisplayFeedbackQRCodeOnTicketEnabled ? "1" : "0", "");

            // 保存服务提醒设置
            _settingRepository.Set(SystemSettingKey.RemindToSelectGuider, settings.RemindToSelectGuiderEnabled ? "1" : "0", "");

            // 保存同步客户端点单设置
            _settingRepository.Set(SystemSettingKey.SyncSubmitCustomerOrderEnabled, settings.SyncSubmitCustomerOrderEnabled ? "1" : "0", "");


            _settingRepository.Set(SystemSettingKey.NumericKeyboardEnabled, settings.NumericKeyboardEnabled ? "1" : "0", "");


            // 保存折扣率设置
            if (settings.CustomOrderDiscountRates != null && settings.CustomOrderDiscountRates.Any())
            {
                // Join order follows the set's enumeration, and ReadSettings rebuilds a set, so
                // order carries no meaning.
                string discountRatesString = string.Join(",", settings.CustomOrderDiscountRates);
                _settingRepository.Set(SystemSettingKey.CustomOrderDiscountRates, discountRatesString, "");
            }
            else
            {
                // Null or empty rates are stored as "", which ReadSettings turns back into an
                // empty set.
                _settingRepository.Set(SystemSettingKey.CustomOrderDiscountRates, "", "");
            }

            // 触发设置变更事件
            SettingsChanged?.Invoke(this, new SettingsChangedEventArgs(settings));

            return true;
        }

        /// <summary>
        /// Checks only the lengths of the three brand strings, not whether they are numeric or
        /// ordered. A null settings object counts as valid, with an empty message.
        /// </summary>
        public bool IsSettingsValid(PaymentViewSettings settings, out string errorMessage)
        {
            errorMessage = "";
            if (settings == null)
            {
                return true;
            }

            // Null strings pass. The first string over four characters decides the result, and all
            // three checks share one message; e.g. prefix "ABCDE" (length 5) returns false here
            // before min and max are checked.
            if (settings.BrandPrefix != null && settings.BrandPrefix.Length > 4)
            {
                errorMessage = "前缀+牌号数最大位数不能超过4个字符！";
                return false;
            }

            if (settings.BrandMinValue != null && settings.BrandMinValue.Length > 4)
            {
                errorMessage = "前缀+牌号数最大位数不能超过4个字符！";
                return false;
            }

            if (settings.BrandMaxValue != null && settings.BrandMaxValue.Length > 4)
            {
                errorMessage = "前缀+牌号数最大位数不能超过4个字符！";
                return false;
            }

            return true;
        }

        #endregion
    }
}
