/*
 * Hides the middle digits of a phone number for display in a WPF binding. Convert returns
 * non-strings, empty strings and anything that is not 10 to 15 digits alone unchanged. With the
 * parameter "CountryCode" it masks by the number's leading country-code digits; otherwise it masks
 * by the region of the current UI culture. Each masker has fixed rules per prefix or region, and a
 * generic rule that shows three leading and three trailing digits for 10 to 15 digit input.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Data;

namespace PeltaLin.UIKit.Converters
{
    public class StringPhoneNumberPrivacyConverter :IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // as yields null for non-strings, so such values go back to the binding as they came.
            var input = value as string;
            if (string.IsNullOrEmpty(input)||!IsPhoneNumber(input))
                return value;
            else if(parameter!=null&&parameter.ToString() == "CountryCode") return MaskPhoneNumber(input);
            // Any other parameter, including null, uses CultureInfo.CurrentUICulture, not the
            // culture argument passed to Convert.
            return MaskPhoneNumber(input,CultureInfo.CurrentUICulture);
        }
        /// <summary>
        /// Input with spaces, dashes or a leading plus sign fails this pattern and is shown
        /// unmasked.
        /// </summary>
        private bool IsPhoneNumber(string input)
        {
            // 使用正则表达式判断字符合集中是不是有正则的电话格式
            return Regex.IsMatch(input, @"^\d{10,15}$");
        }
        private string MaskPhoneNumber(string phoneNumber, CultureInfo culture)
        {
            // Since Convert only calls this after the digits-only check, digitsOnly here equals
            // the input.
            var digitsOnly = new string(phoneNumber.Where(char.IsDigit).ToArray());
            // The rule is chosen by the last two letters of the culture name (the region code),
            // lowercased; a culture name shorter than two characters throws here.
            switch (culture.Name.Substring(culture.Name.Length - 2).ToLower())
            {
                // Example: 5551234567 becomes 555-****-567, as the country-code rule masks
                // 15551234567 to 1-555-****-567.
                case "us": // 美国号码，通常为10位数字
                    if (digitsOnly.Length == 10)
                        return $"{digitsOnly.Substring(0, 3)}-****-{digitsOnly.Substring(7)}";
                    break;
                // Example: 13812345678 becomes 138****5678.
                case "cn": // 假设中国号码，通常为11位数字
                    if (digitsOnly.Length == 11)
                        return $"{digitsOnly.Substring(0, 3)}****{digitsOnly.Substring(7)}";
                    break;
                // Example: 0201234567 becomes 0201 **** 4567.
                case "gb": // 英国号码，通常为10或11位数字
                    if (digitsOnly.Length == 10)
                        return $"{digitsOnly.Substring(0, 4)} **** {digitsOnly.Substring(6)}";
                    break;
                // Example: 9876543210 becomes 987 **** 3210.
                case "in": // 印度号码，通常为10位数字
                    if (digitsOnly.Length == 10)
                        return $"{digitsOnly.Substring(0, 3)} **** {digitsOnly.Substring(6)}";
                    break;
                // Example: 0612345678 becomes 06 ** ** ** 5678.
                case "fr": // 法国号码，通常为10位数字
                    if (digitsOnly.Length == 10)
                        return $"{digitsOnly.Substring(0, 2)} ** ** ** {digitsOnly.Substring(6)}";
                    break;
                case "de": // 德国号码，通常为10或11位数字
                    if (digitsOnly.Length == 10)
                        return $"{digitsOnly.Substring(0, 3)} **** {digitsOnly.Substring(6)}";
                    break;
                case "it": // 意大利号码，通常为10位数字
                    if (digitsOnly.Length == 10)
                        return $"{digitsOnly.Substring(0, 3)} **** {digitsOnly.Substring(6)}";
                    break;
                case "es": // 西班牙号码，通常为9位数字
                    if (digitsOnly.Length == 9)
                        return $"{digitsOnly.Substring(0, 3)} **** {digitsOnly.Substring(6)}";
                    break;
                case "au": // 澳大利亚号码，通常为10位数字
                    if (digitsOnly.Length == 10)
                        return $"{digitsOnly.Substring(0, 2)} **** {digitsOnly.Substring(6)}";
                    break;
                // Only an 8-digit number matches this rule; a 10-digit number under this region
                // breaks out and is returned unmasked.
                case "sg": // 新加坡号码，通常为8位数字
                    if (digitsOnly.Length == 8)
                        return $"{digitsOnly.Substring(0, 3)} **** {digitsOnly.Substring(6)}";
                    break;
                default: // 其他国家或地区的通用处理
                    int len = digitsOnly.Length;
                    if (len > 6)
                    {
                        // Example: len 12 gives front min(4, 3) = 3 and back max(8, 9) = 9. For
                        // every length from 10 to 15 the result is three digits, ****, then the
                        // last three, however many digits are hidden.
                        int frontVisibleDigits = Math.Min(len / 2 - 2, 3);
                        int backVisibleDigits = Math.Max(len / 2 + 2, len - 3);
                        return $"{digitsOnly.Substring(0, frontVisibleDigits)}****{digitsOnly.Substring(backVisibleDigits)}";
                    }
                    return digitsOnly; // 对于短号码不进行掩码处理
            }

            // A listed region whose length check fails lands here unmasked, e.g. an 11-digit
            // number under a us culture; only unlisted regions use the generic rule.
            return digitsOnly; // 如果不符合特定的国家/地区规则，则返回原始数字
        }
        // 感官上加入要素：将手机号码脱敏，针对国家脱敏
        private string MaskPhoneNumber(string phoneNumber)
        {
            // 移除所有非数字字符
            var digitsOnly = new string(phoneNumber.Where(char.IsDigit).ToArray());

            // 根据国家代码处理
            if (digitsOnly.StartsWith("1") && digitsOnly.Length == 11) // 美国
                return $"{digitsOnly.Substring(0, 1)}-{digitsOnly.Substring(1, 3)}-****-{digitsOnly.Substring(8)}";
            else if (digitsOnly.StartsWith("86") && digitsOnly.Length == 13) // 中国
                return $"{digitsOnly.Substring(0, 3)}****{digitsOnly.Substring(7)}";
            else if (digitsOnly.StartsWith("44") && digitsOnly.Length == 12) // 英国
                return $"{digitsOnly.Substring(0, 4)} **** {digitsOnly.Substring(8)}";
            else if (digitsOnly.StartsWith("91") && digitsOnly.Length == 13) // 印度
                return $"{digitsOnly.Substring(0, 3)} **** {digitsOnly.Substring(7)}";
            else if (digitsOnly.StartsWith("33") && digitsOnly.Length == 11) // 法国
                return $"{digitsOnly.Substring(0, 2)} ** ** ** {digitsOnly.Substring(8)}";
            else if (digitsOnly.StartsWith("49") && digitsOnly.Length == 12) // 德国
                return $"{digitsOnly.Substring(0, 3)} **** {digitsOnly.Substring(7)}";
            else if (digitsOnly.StartsWith("39") && digitsOnly.Length == 11) // 意大利
                return $"{digitsOnly.Substring(0, 3)} **** {digitsOnly.Substring(7)}";
            else if (digitsOnly.StartsWith("34") && digitsOnly.Length == 11) // 西班牙
                return $"{digitsOnly.Substring(0, 3)} **** {digitsOnly.Substring(7)}";
            else if (digitsOnly.StartsWith("61") && digitsOnly.Length == 11) // 澳大利亚
                return $"{digitsOnly.Substring(0, 2)} **** {digitsOnly.Substring(6)}";
            else if (digitsOnly.StartsWith("65") && digitsOnly.Length == 10) // 新加坡
                return $"{digitsOnly.Substring(0, 3)} **** {digitsOnly.Substring(7)}";
            else
            {
                // 通用处理，如果以上规则均不匹配
                int len = digitsOnly.Length;
                // Prefixes are tested in order with exact lengths, so a number whose prefix or
                // length matches no rule comes here. Example: 123456789012 (12 digits) gives front
                // 3, back 9, and so 123****012.
                if (len > 6)
                {
                    int frontVisibleDigits = Math.Min(len / 2 - 2, 3);
                    int backVisibleDigits = Math.Max(len / 2 + 2, len - 3);
                    return $"{digitsOnly.Substring(0, frontVisibleDigits)}****{digitsOnly.Substring(backVisibleDigits)}";
                }
                return digitsOnly; // 短号码保持原样
            }
        }
        /// <summary>
        /// No reverse conversion exists, so this converter suits only one-way bindings.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }


}
