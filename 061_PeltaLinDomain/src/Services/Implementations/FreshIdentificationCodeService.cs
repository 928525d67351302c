/*
 * Reads the identification-code user setting, decides whether it is switched on, extracts its
 * two-character code and tests whether a barcode begins with that code.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;

namespace PeltaLin.Domain.Services.Implementations
{
    public class FreshIdentificationCodeService : IFreshIdentificationCodeService
    {
        public bool IsOpenIdentificationCode()
        {
            var value = ObjectsContainer.GetObject<IUserConfigRepository>()
                .GetValue(UserConfigKeys.IsOpenIdentificationCode, false);
            // The setting counts as open only in the form "1-XX", with exactly two characters
            // after the first dash: "1-21" is open, while "0-21" and "1-2" are not.
            return !string.IsNullOrEmpty(value) &&
                   value.Contains("-") &&
                   value.Split('-')[0] == "1" &&
                   !string.IsNullOrEmpty(value.Split('-')[1]) &&
                   value.Split('-')[1].Length == 2;
        }

        public string GetIdentificationCode()
        {
            var value = ObjectsContainer.GetObject<IUserConfigRepository>()
                .GetValue(UserConfigKeys.IsOpenIdentificationCode, false);
            return IsOpenIdentificationCode() ? value.Split('-')[1] : "";
        }

        public bool IsIdentificationCode(string barcode)
        {
            if (string.IsNullOrEmpty(barcode) || barcode.Length < 2) return false;
            // When the setting is closed the code is "", which no two-character prefix equals, so
            // the result is false.
            return barcode.Substring(0, 2) == GetIdentificationCode();
        }
    }
}
