/*
 * Maps the payment-related system settings, kept as strings in ISystemSettingRepository, to and
 * from a PaymentSettings object; the brand-number part is handed to the brand service. GetSettings
 * reads each key and turns it into a typed value, mostly by comparing it with "1", and uses fixed
 * defaults for blank or unparsable entries. SaveSettings first runs IsSettingsValid, then writes
 * the brand settings and every key back in the same encoding, and finally raises SettingsChanged
 * with the saved object. Both dependencies are taken from the container when the service is
 * constructed.
 */
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects.Payments;
using System.Linq;
using PeltaLin.Domain.Services.Payments;
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;
using PeltaLin.PaymentModule.Implementations;

namespace PeltaLin.PaymentModule.Implementations
{
    public class PaymentSettingsService : IPaymentSettingsService
    {
        /// <summary>
        /// Any exception while reading makes the method return null, so callers get either a filled
        /// object or null.
        /// </summary>
        public PaymentSettings GetSettings()
        {
            try
            {
                var settings = new PaymentSettings();
                var brandSettings = _brandService.GetBrandSettings();
                settings.IsDisplayBrandBoxEnabled = brandSettings.IsDisplayBrandBoxEnabled;
                settings.IsDisplayBrandSettingContent = brandSettings.IsDisplayBrandSettingContent;
                settings.IsAutoGenerateBrandEnabled = brandSettings.IsAutoGenerateBrandEnabled;
                settings.BrandPrefix = brandSettings.BrandPrefix;
                // The nullable brand bounds become strings here. SaveSettings and IsSettingsValid
                // parse them back to integers.
                settings.BrandMinValue = brandSettings.BrandMinValue == null ? null : brandSettings.BrandMinValue.ToString();
                settings.BrandMaxValue = brandSettings.BrandMaxValue == null ? null : brandSettings.BrandMaxValue.ToString();
                // Each visibility flag is true only for the exact string "1"; a missing key or any
                // other text reads as false.
                settings.ShowDine = _settingRepository.GetValue(SystemSettingKey.IDineVisible) == "1";
                settings.ShowTakeOut = _settingRepository.GetValue(SystemSettingKey.ITakeOutVisible) == "1";
                settings.ShowDelivery = _settingRepository.GetValue(SystemSettingKey.IDeliveryVisible) == "1";
                settings.ShowGroupMeal = _settingRepository.GetValue(SystemSettingKey.ReservationVisible) == "1";
                // "0" selects Separated, while "1", a missing key or any other value selects
                // Joined. This matches SaveSettings, which writes "1" for every mode except
                // Separated.
                if (_settingRepository.GetValue(SystemSettingKey.PaymentUIModeEnable) == "1")
                {
                    settings.PaymentUIMode = PaymentUIModes.Joined;
                }
                else if (_settingRepository.GetValue(SystemSettingKey.PaymentUIModeEnable) == "0")
                {
                    settings.PaymentUIMode = PaymentUIModes.Separated;
                }
                else
                {
                    settings.PaymentUIMode = PaymentUIModes.Joined;
                }
                //点单时显示客人信息
                settings.ShowCustomerInfo = _settingRepository.GetValue(SystemSettingKey.ShowCustomerInfo) == "1";
                settings.ShowGuiderInfo = _settingRepository.GetValue(SystemSettingKey.ShowGuiderInfo) == "1";
                //点餐时显示菜品相关标签
                settings.ShowOrderTag = _settingRepository.GetValue(SystemSettingKey.ShowOrderTag) == "1";
                //点餐时显示菜品相关备注
                settings.ShowOrderRemark = _settingRepository.GetValue(SystemSettingKey.ShowOrderRemark) == "1";

                var currPrintModeValue = _settingRepository.GetValue(SystemSettingKey.PrintTicketMode);
                // A blank value, a value that isn't an integer, or a failed cast all give
                // PrintTicketMode.NoPrint.
                if (string.IsNullOrWhiteSpace(currPrintModeValue))
                    settings.CurrentPrintTicketMode = PrintTicketMode.NoPrint;
                else
                {
                    int currPrintModeIntValue = 0;
                    if (int.TryParse(currPrintModeValue, out currPrintModeIntValue))
                    {
                        try
                        {
                            settings.CurrentPrintTicketMode = (PrintTicketMode)currPrintModeIntValue;
                        }
                        catch
                        {
                            settings.CurrentPrintTicketMode = PrintTicketMode.NoPrint;
                        }
                    }
                    else
                        settings.CurrentPrintTicketMode = PrintTicketMode.NoPrint;
                }
                settings.IsDisplayFeedbackQRCodeOnTicketEnabled = _settingRepository.GetValue(SystemSettingKey.DisplayFeedbackQrCodeOnTicket) == "1";
                settings.IsTicketPrintInvoiceQRCodeEnable = _settingRepository.GetValue(SystemSettingKey.TicketPrintInvoiceQRCodeEnable, "1") == "1";
                // Only the NightClub industry version passes "1" as the second GetValue argument
                // for this key. Other versions use the one-argument overload, the same split as
                // the keyboard flag below.
                if (PosClientContext.IndustryVersion == IndustryVersion.NightClub)
                    settings.IsRemindToSelectGuiderEnabled = _settingRepository.GetValue(SystemSettingKey.RemindToSelectGuide, "1") == "1";
                else
                    settings.IsRemindToSelectGuiderEnabled = _settingRepository.GetValue(SystemSettingKey.RemindToSelectGuide) == "1";


                settings.SyncSubmitCustomerOrderEnable = _settingRepository.GetValue(SystemSettingKey.SyncSubmitCustomerOrderEnable) == "1";
                if (PosClientContextWelvebex.Enabled)
                    settings.IsKeyboardEnabled = _settingRepository.GetValue(SystemSettingKey.KeyboardEnable, "1") == "1";
                else
                    settings.IsKeyboardEnabled = _settingRepository.GetValue(SystemSettingKey.KeyboardEnable) == "1";
                // The stored value is a comma-separated list. Entries that fail decimal.TryParse
                // are dropped and repeats collapse in the set, so "9.5,8,abc,8" gives {9.5, 8}. An
                // empty value gives an empty set, because its single empty entry fails to parse.
                var customOrderDiscountRatesValue = _settingRepository.GetValue(SystemSettingKey.DisplayCustomOrderDiscountRateButtons) ?? "";
                var customOrderDiscountRatesSplitValues = (customOrderDiscountRatesValue ?? "").Split(',');
                var customOrderDiscountRatesHashSet = new HashSet<decimal>();
                foreach (var item in customOrderDiscountRatesSplitValues)
                {
                    decimal d = 0;
                    if (decimal.TryParse(item, out d))
                    {
                        customOrderDiscountRatesHashSet.Add(d);
                    }
                }
                settings.CustomOrderDiscountRates = customOrderDiscountRatesHashSet ?? new HashSet<decimal>();

                // Follows the same pattern as the print mode: a blank or non-integer value falls
                // back to BothKeyboardAndRecognition.
                var currScanCodeMachineTypeValue = _settingRepository.GetValue(SystemSettingKey.ScanCodeMachineType) ?? string.Empty;
                if (string.IsNullOrWhiteSpace(currScanCodeMachineTypeValue))
                    settings.CurrentScanCodeMachineType = ScanCodeMachineTypes.BothKeyboardAndRecognition;
                else
                {
                    int currScanCodeMachineTypeIntValue = 0;
                    if (int.TryParse(currScanCodeMachineTypeValue, out currScanCodeMachineTypeIntValue))
                    {
                        try
                        {
                            settings.CurrentScanCodeMachineType = (ScanCodeMachineTypes)currScanCodeMachineTypeIntValue;
                        }
                        catch
                        {
                            settings.CurrentScanCodeMachineType = ScanCodeMachineTypes.BothKeyboardAndRecognition;
                        }
                    }
                    else
                        settings.CurrentScanCodeMachineType = ScanCodeMachineTypes.BothKeyboardAndRecognition;
                }

                settings.IsOptionOfNoPointsForTicketEnabled = _settingRepository.GetValue(SystemSettingKey.IsOptionOfNoPointsForTicketEnabled, "0") == "1";
                var defaultSelectPaymentMethodCode = _settingRepository.GetValue(SystemSettingKey.DefaultSelectPaymentMethodCode);

                // An empty or non-integer code leaves DefaultSelectPaymentMethodCode as a new
                // PaymentSettings has it. SaveSettings writes "" for a missing code, and that
                // value ends up here.
                if (!string.IsNullOrEmpty(defaultSelectPaymentMethodCode))
                {
                    var defaultSelectPaymentMethodCodeInt = 0;
                    if (int.TryParse(defaultSelectPaymentMethodCode, out defaultSelectPaymentMethodCodeInt))
                    {
                        settings.DefaultSelectPaymentMethodCode = defaultSelectPaymentMethodCodeInt;
                    }
                }

                settings.UseDefaultSelectPaymentMethodFirst = _settingRepository.GetValue(SystemSettingKey.UseDefaultSelectPaymentMethodFirst, "0") == "1";
                settings.IsCaculateServiceFeeWhenPayingEnabled = _settingRepository.GetValue(SystemSettingKey.IsCaculateServiceFeeWhenPayingEnabled, "0") == "1";

                // True only when both keys equal "1". SaveSettings writes this one flag to both
                // keys, so they stay paired.
                settings.EnableNotAutoInputAmount = _settingRepository.EqualsValue(SystemSettingKey.iQuickReceivableAmountEnable, "1", "") && _settingRepository.EqualsValue(SystemSettingKey.iQrScanPayableAmountEnable, "1", "");
                // Shares the parsing, and the default of 100, with CashPayment.
                settings.LargestDenominationCurrency = CashPayment.GetLargestDenominationCurrency();
                settings.IsFastPayByCashEnabled = _settingRepository.GetValue(SystemSettingKey.IsFastPayByCashEnabled, "0") == "1";
                settings.RemindAvailableCouponOnQuickCashier = _settingRepository.GetValue(SystemSettingKey.PaymentCouponRemind, "0") == "1";
                settings.ShowCustomerCouponView = _settingRepository.GetValue(SystemSettingKey.ShowCouponViewInPaymentWindow, "0") == "1";

                settings.OrderDiscountFreeAll = _settingRepository.GetValue(SystemSettingKey.IsDiscountInOrderDiscountRate, "0") == "1";
                settings.PaymentDiscountDetailViewType = _settingRepository.GetValue(SystemSettingKey.PaymentDiscountDetailViewType, "");
                settings.IsSetNumberOfDinersEnabled = _settingRepository.GetValue(SystemSettingKey.iNumOfDinersEditEnable, "") == "1";
                settings.ShowWipeZeroButton = _settingRepository.GetValue(SystemSettingKey.ShowWipeZeroButton, "") == "1";

                return settings;
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Returns false for null or invalid settings before anything is written. The validation
        /// message stays in a local, so callers see only false. Otherwise every key is written and
        /// the event fires.
        /// </summary>
        public bool SaveSettings(PaymentSettings settings)
        {
            if (settings == null)
                return false;
            string errorMessage = "";
            if (!this.IsSettingsValid(settings, out errorMessage))
            {
                return false;
            }
            var brandSettings = new BrandSettings();
            brandSettings.IsAutoGenerateBrandEnabled = settings.IsAutoGenerateBrandEnabled;
            brandSettings.IsDisplayBrandBoxEnabled = settings.IsDisplayBrandBoxEnabled;
            brandSettings.IsDisplayBrandSettingContent = settings.IsDisplayBrandSettingContent;
            brandSettings.BrandPrefix = settings.BrandPrefix;

            // A bound that is not an integer leaves that BrandSettings property as a new instance
            // has it. The variable min is reused for both parses.
            int min = 0;
            if (int.TryParse(settings.BrandMinValue, out min))
            {
                brandSettings.BrandMinValue = min;
            }
            if (int.TryParse(settings.BrandMaxValue, out min))
            {
                brandSettings.BrandMaxValue = min;
            }
            // Neither the result nor the message of SaveBrandSettings is examined, so the key
            // writes below run either way.
            _brandService.SaveBrandSettings(brandSettings, out errorMessage);

            _settingRepository.Set(SystemSettingKey.IDineVisible, settings.ShowDine ? "1" : "0");
            _settingRepository.Set(SystemSettingKey.ITakeOutVisible, settings.ShowTakeOut ? "1" : "0");
            _settingRepository.Set(SystemSettingKey.IDeliveryVisible, settings.ShowDelivery ? "1" : "0");
            _settingRepository.Set(SystemSettingKey.ReservationVisible, settings.ShowGroupMeal ? "1" : "0");

            if (settings.PaymentUIMode == PaymentUIModes.Joined)
                _settingRepository.Set(SystemSettingKey.PaymentUIModeEnable, "1");
            else if (settings.PaymentUIMode == PaymentUIModes.Separated)
                _settingRepository.Set(SystemSettingKey.PaymentUIModeEnable, "0");
            else
                _settingRepository.Set(SystemSettingKey.PaymentUIModeEnable, "1");
            _settingRepository.Set(SystemSettingKey.ShowCustomerInfo, settings.ShowCustomerInfo ? "1" : "0");
            _settingRepository.Set(SystemSettingKey.ShowGuiderInfo, settings.ShowGuiderInfo ? "1" : "0");
            _settingRepository.Set(SystemSettingKey.ShowOrderTag, settings.ShowOrderTag ? "1" : "0");
            _settingRepository.Set(SystemSettingKey.ShowOrderRemark, settings.ShowOrderRemark ? "1" : "0");

            // Enums are stored as their integer value, which is the form GetSettings parses back.
            _settingRepository.Set(SystemSettingKey.PrintTicketMode, ((int)settings.CurrentPrintTicketMode).ToString());

            _settingRepository.Set(SystemSettingKey.DisplayFeedbackQrCodeOnTicket, settings.IsDisplayFeedbackQRCodeOnTicketEnabled ? "1" : "0");
            _settingRepository.Set(SystemSettingKey.TicketPrintInvoiceQRCodeEnable, settings.IsTicketPrintInvoiceQRCodeEnable ? "1" : "0");
            _settingRepository.Set(SystemSettingKey.RemindToSelectGuide, settings.IsRemindToSelectGuiderEnabled ? "1" : "0");
            _settingRepository.Set(SystemSettingKey.SyncSubmitCustomerOrderEnable, settings.SyncSubmitCustomerOrderEnable ? "1" : "0");
            _settingRepository.Set(SystemSettingKey.KeyboardEnable, settings.IsKeyboardEnabled ? "1" : "0"); 

            // A null or empty set is stored as "", and GetSettings reads that back as an empty
            // set.
            if (settings.CustomOrderDiscountRates != null && settings.CustomOrderDiscountRates.Any())
            {
                _settingRepository.Set(SystemSettingKey.DisplayCustomOrderDiscountRateButtons, string.Join(",", settings.CustomOrderDiscountRates));
            }
            else
            {
                _settingRepository.Set(SystemSettingKey.DisplayCustomOrderDiscountRateButtons, "");
            }

            _settingRepository.Set(SystemSettingKey.ScanCodeMachineType, ((int)settings.CurrentScanCodeMachineType).ToString());
            _settingRepository.Set(SystemSettingKey.IsOptionOfNoPointsForTicketEnabled, settings.IsOptionOfNoPointsForTicketEnabled ? "1" : "0");
            // A missing code is stored as "", which GetSettings skips when reading.
            _settingRepository.Set(SystemSettingKey.DefaultSelectPaymentMethodCode, settings.DefaultSelectPaymentMethodCode.HasValue ? settings.DefaultSelectPaymentMethodCode.Value.ToString() : "");
            _settingRepository.Set(SystemSettingKey.UseDefaultSelectPaymentMethodFirst, settings.UseDefaultSelectPaymentMethodFirst ? "1" : "0");
            _settingRepository.Set(SystemSettingKey.IsCaculateServiceFeeWhenPayingEnabled, settings.IsCaculateServiceFeeWhenPayingEnabled ? "1" : "0");
            _settingRepository.Set(SystemSettingKey.iQuickReceivableAmountEnable, settings.EnableNotAutoInputAmount ? "1" : "0");
            _settingRepository.Set(SystemSettingKey.iQrScanPayableAmountEnable, settings.EnableNotAutoInputAmount ? "1" : "0");
            // Only a positive value is written; null leaves the stored value in place. CashPayment
            // instances built earlier keep the value they read in their constructor.
            if (settings.LargestDenominationCurrency != null && settings.LargestDenominationCurrency > 0)
            {
                _settingRepository.Set(SystemSettingKey.Cash_LargestDenominationCurrency, (settings.LargestDenominationCurrency).ToString());
            }
            _settingRepository.Set(SystemSettingKey.IsFastPayByCashEnabled, settings.IsFastPayByCashEnabled ? "1" : "0");
            _settingRepository.Set(SystemSettingKey.PaymentCouponRemind, settings.RemindAvailableCouponOnQuickCashier ? "1" : "0");
            _settingRepository.Set(SystemSettingKey.ShowCouponViewInPaymentWindow, settings.ShowCustomerCouponView ? "1" : "0");
            _settingRepository.Set(SystemSettingKey.IsDiscountInOrderDiscountRate, settings.OrderDiscountFreeAll ? "1" : "0");
            _settingRepository.Set(SystemSettingKey.PaymentDiscountDetailViewType, settings.PaymentDiscountDetailViewType);
            _settingRepository.Set(SystemSettingKey.iNumOfDinersEditEnable, settings.IsSetNumberOfDinersEnabled ? "1" : "0");
            //是否开启收银快捷支付键“1000,3000,5000,10000” 中的清零键
            _settingRepository.Set(SystemSettingKey.ShowWipeZeroButton, settings.ShowWipeZeroButton ? "1" : "0");

            // Raised after all writes, with the saved settings. The null-conditional call skips it
            // when nothing is subscribed.
            SettingsChanged?.Invoke(this, new SettingsChangedEventArgs(settings));
            return true;
        }

        /// <summary>
        /// Resolved once for each service instance, when it is created, before any method runs.
        /// </summary>
        private ISystemSettingRepository _settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
        private IBrandService _brandService = BrandNumberGeneratorFactory.Create();

        /// <summary>
        /// Checks three things in order: the brand bounds, the brand service's own rules, then the
        /// currency cap. It stops at the first failure with a localized message. It does not check
        /// settings for null; SaveSettings does that before calling it.
        /// </summary>
        public bool IsSettingsValid(PaymentSettings settings, out string errorMessage)
        {
            int num = 1;
            errorMessage = "";
            var brandSettings = new BrandSettings();
            brandSettings.IsAutoGenerateBrandEnabled = settings.IsAutoGenerateBrandEnabled;
            brandSettings.IsDisplayBrandBoxEnabled = settings.IsDisplayBrandBoxEnabled;
            brandSettings.BrandPrefix = settings.BrandPrefix;

            // The bounds are checked only when a minimum is given. In that case the maximum must
            // parse as well, and int.TryParse returns false for null, so a minimum without a
            // maximum fails.
            if (settings.BrandMinValue != null)
            {
                int min = 0;

                if (int.TryParse(settings.BrandMinValue, out min))
                {
                    brandSettings.BrandMinValue = min;
                }
                else
                {
                    errorMessage = string.Format("非法数字。牌号的起始值必须为整数！".Localize());
                    return false;
                }

                if (int.TryParse(settings.BrandMaxValue, out min))
                {
                    brandSettings.BrandMaxValue = min;
                }
                else
                {
                    errorMessage = string.Format("非法数字。牌号的最大值必须为整数！".Localize());
                    return false;
                }
            }

            // On this path errorMessage holds whatever the brand service writes to it.
            if (!_brandService.CheckBrandSettings(brandSettings, out errorMessage))
            {
                return false;
            }
            // num is the lower bound of 1, so a cap of 0.5 is rejected. A null cap passes, and on
            // save the stored value is left untouched.
            if (settings.LargestDenominationCurrency != null && settings.LargestDenominationCurrency < num)
            {
                errorMessage = string.Format("地区货币最大面值不能小于1！".Localize());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Raised by SaveSettings, only after a successful save.
        /// </summary>
        public event EventHandler<SettingsChangedEventArgs> SettingsChanged;
    }
}
