/*
 * Reads and writes the settings for brand numbers (an optional prefix of at most two characters
 * and a minimum and maximum in 1..9999) through the system setting repository, and derives a brand
 * number from a ticket number. The constructor checks once whether the stored values already break
 * these limits and keeps the result in IsCompatibilityMode. CheckBrandSettings uses that flag to
 * accept stored values that are submitted again unchanged. SaveBrandSettings validates first, then
 * writes five setting keys, then raises BrandSettingsChangedEvent with the values as they were
 * stored.
 */
using System;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Payments;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 牌号服务
    /// </summary>
    public class BrandService : IBrandService
    {
        /// <summary>
        /// Inclusive limits for the minimum and maximum. They are used for validation and as
        /// defaults when a value is missing or cannot be parsed.
        /// </summary>
        public const int BRAND_MIN_VALUE = 1;
        public const int BRAND_MAX_VALUE = 9999;

        /// <summary>
        /// The field initializer for _settingRepository runs before this body, so the repository is
        /// available here. The flag is computed only once, so a later SaveBrandSettings does not
        /// update it.
        /// </summary>
        public BrandService()
        {
            IsCompatibilityMode = CheckIsCompatibilityMode();
        }

        private ISystemSettingRepository _settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);

        /// <summary>
        /// 是否能正常读取牌号配置，如果能正常读取，返回FALSE，否则返回TRUE。
        /// </summary>
        public bool IsCompatibilityMode { get; private set; }

        /// <summary>
        /// Returns true if the stored prefix is longer than 2, or if a stored minimum or maximum
        /// parses as an integer outside 1..9999. For example, a stored minimum of "0" gives true.
        /// Empty values and values that cannot be parsed are not counted as out of range.
        /// </summary>
        private bool CheckIsCompatibilityMode()
        {
            IsCompatibilityMode = false;
            var brandPrefix = _settingRepository.GetValue(SystemSettingKey.BrandPrefix, "");
            if (!string.IsNullOrEmpty(brandPrefix) && brandPrefix.Length > 2)
            {
                return true;
            }
            var brandMinValue = _settingRepository.GetValue(SystemSettingKey.BrandMinValue, "");
            if (!string.IsNullOrEmpty(brandMinValue))
            {
                int brandMin = 0;
                if (Int32.TryParse(brandMinValue, out brandMin))
                {
                    if (brandMin < BRAND_MIN_VALUE || brandMin > BRAND_MAX_VALUE)
                    {
                        return true;
                    }
                }
            }
            var brandMaxValue = _settingRepository.GetValue(SystemSettingKey.BrandMaxValue, "");
            if (!string.IsNullOrEmpty(brandMaxValue))
            {
                int brandMax = 0;
                if (Int32.TryParse(brandMaxValue, out brandMax))
                {
                    if (brandMax < BRAND_MIN_VALUE || brandMax > BRAND_MAX_VALUE)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 检查牌号设置是否正确
        /// </summary>
        /// <param name="brandSettings">牌号设置</param>
        /// <param name="error">错误消息</param>
        /// <returns>通过，返回TRUE，否则返回FALSE</returns>
        public bool CheckBrandSettings(BrandSettings brandSettings,out string error)
        {
            error = "";
            if (brandSettings == null)
            {
                return true;
            }
            var brandPrefix = brandSettings.BrandPrefix;
            var brandMinValue = brandSettings.BrandMinValue;
            var brandMaxValue = brandSettings.BrandMaxValue;

            // Stored values may already break the rules checked below. If the caller submits
            // exactly the values GetBrandSettings returns now, they pass without validation, so a
            // form that was loaded and saved unchanged does not fail.
            if (this.IsCompatibilityMode)
            {
                var orgBrandSetting = this.GetBrandSettings();
                if (brandPrefix == orgBrandSetting.BrandPrefix && brandMinValue == orgBrandSetting.BrandMinValue && brandMaxValue == orgBrandSetting.BrandMaxValue)
                {
                    return true;
                }
            }

            if (!String.IsNullOrEmpty(brandPrefix))
            {
                if (brandPrefix.Length > 2)
                {
                    error = "牌号前缀不能超过2位！".Localize();
                    return false;
                }
            }

            // Both limits may be left empty. SaveBrandSettings then stores the defaults 1 and
            // 9999.
            if (!brandMinValue.HasValue && !brandMaxValue.HasValue)
            {
                return true;
            }
            if (brandMinValue.HasValue)
            {
                if (brandMinValue.Value < BRAND_MIN_VALUE || brandMinValue.Value > BRAND_MAX_VALUE)
                {
                    error = string.Format("牌号的起始值的取值范围为{0}~{1}！".Localize(), BRAND_MIN_VALUE, BRAND_MAX_VALUE);
                    return false;
                }
            }
            if (brandMaxValue.HasValue)
            {
                if (brandMaxValue.Value < BRAND_MIN_VALUE || brandMaxValue.Value > BRAND_MAX_VALUE)
                {
                    error = string.Format("牌号的最大值的取值范围为{0}~{1}！".Localize(), BRAND_MIN_VALUE, BRAND_MAX_VALUE);
                    return false;
                }
            }

            // Equal values pass. For example, 5 and 5 is accepted, while a minimum of 10 with a
            // maximum of 5 is rejected.
            if (brandMinValue.HasValue && brandMaxValue.HasValue)
            {
                if (brandMinValue.Value > brandMaxValue.Value)
                {
                    error = "牌号最大值小于起始值。".Localize();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 获取牌号设置。
        /// </summary>
        /// <returns>牌号设置</returns>
        public BrandSettings GetBrandSettings()
        {
            var settings = new BrandSettings();

            // The two flags use opposite encodings: the display box is on when the stored value is
            // "1", but automatic generation is on when it is "0". SaveBrandSettings writes them
            // the same way.
            settings.IsDisplayBrandBoxEnabled = _settingRepository.GetValue(SystemSettingKey.RetailDisplayBrandBox, "") == "1";
            settings.IsDisplayBrandSettingContent = true;
            settings.IsAutoGenerateBrandEnabled = _settingRepository.GetValue(SystemSettingKey.RetailBrandIsAutoGenerate, "") == "0";
            settings.BrandPrefix = _settingRepository.GetValue(SystemSettingKey.BrandPrefix, "") ?? string.Empty;

            // An empty stored value gives null. A value that cannot be parsed falls back to
            // BRAND_MIN_VALUE, and the maximum below falls back to BRAND_MAX_VALUE in the same
            // way. Parsed values are returned as stored, even if they are out of range.
            var brandMinValue = _settingRepository.GetValue(SystemSettingKey.BrandMinValue, "");
            if (string.IsNullOrEmpty(brandMinValue))
            {
                settings.BrandMinValue = null;
            }
            else
            {
                int brandMin = 0;
                if (Int32.TryParse(brandMinValue, out brandMin))
                {
                    settings.BrandMinValue = brandMin;
                }
                else
                {
                    settings.BrandMinValue = BRAND_MIN_VALUE;
                }
            }

            var brandMaxValue = _settingRepository.GetValue(SystemSettingKey.BrandMaxValue, "");
            if (string.IsNullOrEmpty(brandMaxValue))
            {
                settings.BrandMaxValue = null;
            }
            else
            {
                int brandMax = 0;
                if (Int32.TryParse(brandMaxValue, out brandMax))
                {
                    settings.BrandMaxValue = brandMax;
                }
                else
                {
                    settings.BrandMaxValue = BRAND_MAX_VALUE;
                }
            }
            return settings;
        }
        /// <summary>
        /// 保存牌号设置
        /// </summary>
        /// <param name="brandSettings">牌号设置</param>
        /// <param name="error">错误消息</param>
        /// <returns>成功，返回TRUE，否则返回FALSE</returns>
        public bool SaveBrandSettings(BrandSettings brandSettings,out string error)
        {
            var brandPrefix = brandSettings.BrandPrefix ?? string.Empty;
            var brandMinValue = brandSettings.BrandMinValue;
            var brandMaxValue = brandSettings.BrandMaxValue;
            // On failure, error comes from CheckBrandSettings and nothing is written.
            if (CheckBrandSettings(brandSettings,out error))
            {
                _settingRepository.Set(SystemSettingKey.RetailDisplayBrandBox, brandSettings.IsDisplayBrandBoxEnabled ? "1" : "0");
                _settingRepository.Set(SystemSettingKey.RetailBrandIsAutoGenerate, brandSettings.IsAutoGenerateBrandEnabled ? "0" : "1");
                // A missing minimum is stored as 1 and a missing maximum as 9999, so after a save
                // both keys hold numbers and GetBrandSettings no longer returns null for them.
                int brandMin = 1;
                if (brandMinValue.HasValue)
                {
                    brandMin = brandMinValue.Value;
                }
                int brandMax = BrandService.BRAND_MAX_VALUE;
                if (brandMaxValue.HasValue)
                {
                    brandMax = brandMaxValue.Value;
                }
                _settingRepository.Set(SystemSettingKey.BrandPrefix, brandPrefix);
                _settingRepository.Set(SystemSettingKey.BrandMinValue, brandMin.ToString());
                _settingRepository.Set(SystemSettingKey.BrandMaxValue, brandMax.ToString());
                // The event is raised only after every key is written. It carries the stored
                // values after the defaults were applied, not the submitted ones, and it does not
                // set IsDisplayBrandBoxEnabled.
                RaiseBrandSettingsChanged(new BrandSettings
                {
                    IsAutoGenerateBrandEnabled = brandSettings.IsAutoGenerateBrandEnabled,
                    BrandPrefix = brandPrefix,
                    BrandMinValue = brandMin,
                    BrandMaxValue = brandMax,
                });
                return true;
            }
            return false;
        }


        private void RaiseBrandSettingsChanged(BrandSettings settings)
        {
            // A new event object is created for each change.
            var brandSettingsChangedEvent = new BrandSettingsChangedEvent();
            brandSettingsChangedEvent.RaiseEvent(new BrandSettingsChangedEventArgs(settings));
        }

        /// <summary>
        /// 根据广告机的小票编号生成牌号
        /// </summary>
        /// <param name="ticketSn">小票编号</param>
        /// <returns>牌号</returns>
        public string GenerateBrandNumber(string ticketSn)
        {
            // Null and empty ticket numbers give an empty brand number.
            if (string.IsNullOrEmpty(ticketSn))
            {
                return string.Empty;
            }
            else if (ticketSn.Length <= 4)
            {
                return ticketSn;
            }
            else
            {
                // Only the last four characters are kept. For example, "A123456" gives "3456",
                // while "12" is returned unchanged by the branch above.
                return ticketSn.Substring(ticketSn.Length - 4);
            }
        }
    }
}
