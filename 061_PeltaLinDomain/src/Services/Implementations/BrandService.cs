/*
 * Validates, reads and stores brand-number settings (a prefix plus a minimum and maximum sequence
 * value) kept as string entries in the system-setting repository, and derives a brand number from
 * a ticket serial. Construction reads the stored settings once to decide compatibility mode, which
 * lets CheckBrandSettings accept stored values that break the current limits as long as they are
 * resubmitted unchanged. SaveBrandSettings validates through CheckBrandSettings, writes every key,
 * then raises a change event carrying the normalized values.
 */
namespace PeltaLin.Domain.Services.Implementations
{
    using PeltaLin;
    using PeltaLin.Domain.Events;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Objects.Payments;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Infrastructure;
    using System.Runtime.CompilerServices;

    public class BrandService : IBrandService
    {
        public const int BRAND_MIN_VALUE = 1;
        /// <summary>
        /// Upper bound for both minimum and maximum values; 0x270f is 9999.
        /// </summary>
        public const int BRAND_MAX_VALUE = 0x270f;

        /// <summary>
        /// Computed only in the constructor; saving settings does not recompute it.
        /// </summary>
        public bool IsCompatibilityMode { get; private set; }
        private ISystemSettingRepository _settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);

        public BrandService()
        {
            IsCompatibilityMode = CheckIsCompatibilityMode();
        }

        /// <summary>
        /// Returns true when any stored value is outside today's limits: a prefix longer than two
        /// characters, or a minimum or maximum that parses but lies outside 1..9999. Values that do
        /// not parse as integers are not counted.
        /// </summary>
        private bool CheckIsCompatibilityMode()
        {
            IsCompatibilityMode = false;

            string value = this._settingRepository.GetValue(SystemSettingKey.PaymentPlatformPrefix, "");
            if (!string.IsNullOrEmpty(value))
            {
                if (value.Length > 2)
                {
                    return true;
                }
            }

            string s = this._settingRepository.GetValue(SystemSettingKey.PaymentPlatformMinSN, "");
            if (!string.IsNullOrEmpty(s))
            {
                int num;
                if (int.TryParse(s, out num))
                {
                    if ((num < 1) || (num > BRAND_MAX_VALUE))
                    {
                        return true;
                    }
                }
            }

            string str3 = this._settingRepository.GetValue(SystemSettingKey.PaymentPlatformMaxSN, "");
            if (!string.IsNullOrEmpty(str3))
            {
                int num2;
                if (int.TryParse(str3, out num2))
                {
                    if ((num2 < 1) || (num2 > BRAND_MAX_VALUE))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true with an empty error when valid; otherwise returns false and sets a
        /// localized error. A null argument counts as valid.
        /// </summary>
        public bool CheckBrandSettings(BrandSettings brandSettings, out string error)
        {
            error = "";
            if (brandSettings == null)
            {
                return true;
            }

            string brandPrefix = brandSettings.BrandPrefix;
            int? brandMinValue = brandSettings.BrandMinValue;
            int? brandMaxValue = brandSettings.BrandMaxValue;
            // In compatibility mode, settings identical to the stored ones pass even if they break
            // the rules below, so legacy values can be resubmitted without change.
            if (IsCompatibilityMode)
            {
                BrandSettings settings = GetBrandSettings();
                // Lifted equality on int? treats two nulls as equal, so an unset stored minimum
                // matches an unset submitted one.
                if ((brandPrefix == settings.BrandPrefix) && (brandMinValue == settings.BrandMinValue))
                {
                    int? nullable3 = brandMaxValue;
                    int? nullable4 = settings.BrandMaxValue;
                    if ((nullable3.GetValueOrDefault() == nullable4.GetValueOrDefault()) && (nullable3.HasValue == nullable4.HasValue))
                    {
                        return true;
                    }
                }
            }

            if ((brandPrefix != null) && (brandPrefix.Length > 2))
            {
                error = "牌号前缀不能超过2位！".Localize();
                return false;
            }

            // With neither bound set, only the prefix length is enforced.
            if (!brandMinValue.HasValue && !brandMaxValue.HasValue)
            {
                return true;
            }

            // Each bound is checked alone first; e.g. min 0 fails here, and min 10000 fails
            // because it is above 9999.
            if (brandMinValue.HasValue && ((brandMinValue.Value < 1) || (brandMinValue.Value > BRAND_MAX_VALUE)))
            {
                error = string.Format("牌号的起始值的取值范围为{0}~{1}！".Localize(), 1, BRAND_MAX_VALUE);
                return false;
            }

            if (brandMaxValue.HasValue && ((brandMaxValue.Value < 1) || (brandMaxValue.Value > BRAND_MAX_VALUE)))
            {
                error = string.Format("牌号的最大值的取值范围为{0}~{1}！".Localize(), 1, BRAND_MAX_VALUE);
                return false;
            }

            // Ordering is only checked when both bounds are present; min 50 with max 20 fails,
            // while min 20 with max 20 passes.
            if (brandMinValue.HasValue && brandMaxValue.HasValue && (brandMinValue.Value > brandMaxValue.Value))
            {
                error = "牌号最大值小于起始值。".Localize();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds settings from stored strings: the box flag is on when the stored value is "1",
        /// and auto-generation is on when the stored value is "0". Empty min or max becomes null.
        /// Text that does not parse falls back to 1 for min or 9999 for max, so "abc" as min yields
        /// 1.
        /// </summary>
        public BrandSettings GetBrandSettings()
        {
            BrandSettings settings = new BrandSettings();
            settings.IsDisplayBrandBoxEnabled = this._settingRepository.GetValue(SystemSettingKey.PaymentPlatformEnabled, "") == "1";
            settings.IsDisplayBrandSettingContent = true;
            settings.IsAutoGenerateBrandEnabled = this._settingRepository.GetValue(SystemSettingKey.SetPlatformNumber, "") == "0";
            settings.BrandPrefix = this._settingRepository.GetValue(SystemSettingKey.PaymentPlatformPrefix, "") ?? string.Empty;
            string s = this._settingRepository.GetValue(SystemSettingKey.PaymentPlatformMinSN, "");
            if (string.IsNullOrEmpty(s))
            {
                settings.BrandMinValue = null;
            }
            else
            {
                int num;
                if (int.TryParse(s, out num))
                {
                    settings.BrandMinValue = num;
                }
                else
                {
                    settings.BrandMinValue = 1;
                }
            }
            string str3 = this._settingRepository.GetValue(SystemSettingKey.PaymentPlatformMaxSN, "");
            if (string.IsNullOrEmpty(str3))
            {
                settings.BrandMaxValue = null;
            }
            else
            {
                int num2;
                if (int.TryParse(str3, out num2))
                {
                    settings.BrandMaxValue = num2;
                }
                else
                {
                    settings.BrandMaxValue = BRAND_MAX_VALUE;
                }
            }
            return settings;
        }

        /// <summary>
        /// Validation runs before any write, so a failed check leaves the repository untouched.
        /// </summary>
        public bool SaveBrandSettings(BrandSettings brandSettings, out string error)
        {
            string brandPrefix = brandSettings.BrandPrefix ?? string.Empty;
            int? brandMinValue = brandSettings.BrandMinValue;
            int? brandMaxValue = brandSettings.BrandMaxValue;
            if (CheckBrandSettings(brandSettings, out error))
            {
                this._settingRepository.Set(SystemSettingKey.PaymentPlatformEnabled, brandSettings.IsDisplayBrandBoxEnabled ? "1" : "0", "");
                // The stored flag is inverted: auto-generation on is written as "0", matching how
                // GetBrandSettings reads it.
                this._settingRepository.Set(SystemSettingKey.SetPlatformNumber, brandSettings.IsAutoGenerateBrandEnabled ? "0" : "1", "");
                // Missing bounds are stored as 1 and 9999, so after a save, GetBrandSettings
                // returns both bounds as values, never null.
                int num = 1;
                if (brandMinValue.HasValue)
                {
                    num = brandMinValue.Value;
                }
                int num2 = BRAND_MAX_VALUE;
                if (brandMaxValue.HasValue)
                {
                    num2 = brandMaxValue.Value;
                }
                this._settingRepository.Set(SystemSettingKey.PaymentPlatformPrefix, brandPrefix, "");
                this._settingRepository.Set(SystemSettingKey.PaymentPlatformMinSN, num.ToString(), "");
                this._settingRepository.Set(SystemSettingKey.PaymentPlatformMaxSN, num2.ToString(), "");
                // The event carries the normalized prefix and bounds but not the display-box flag.
                this.RaiseBrandSettingsChanged(new BrandSettings { IsAutoGenerateBrandEnabled = brandSettings.IsAutoGenerateBrandEnabled, BrandPrefix = brandPrefix, BrandMinValue = num, BrandMaxValue = num2 });
                return true;
            }
            return false;
        }

        private void RaiseBrandSettingsChanged(BrandSettings settings)
        {
            new BrandSettingsChangedEvent().RaiseEvent(new BrandSettingsChangedEventArgs(settings));
        }

        /// <summary>
        /// Returns the last four characters of the serial, e.g. "12345678" gives "5678". Serials of
        /// four characters or fewer come back unchanged, and null or empty gives an empty string.
        /// </summary>
        public string GenerateBrandNumber(string ticketSn)
        {
            if (string.IsNullOrEmpty(ticketSn)) return string.Empty;
            if (ticketSn.Length <= 4) return ticketSn;

            string brand = ticketSn.Substring(ticketSn.Length - 4);
            return brand;
        }
    }
}
