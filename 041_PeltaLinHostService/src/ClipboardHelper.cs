/*
 * Reads the clipboard text and decides whether it looks like a phone number, a short name, a
 * barcode, a product name or an IP address. The out overload first checks a system setting, then
 * reads and trims the clipboard and passes the text to the string overload, which runs the pattern
 * tests. Errors are logged, not thrown.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch;

namespace PeltaLin.HostService
{
    class ClipboardHelper
    {
        public static bool ValidType(ValueTypeInClipboard valueType, out string val)
        {
            bool IsValid = false;
            val = "";
            // Any exception here, from the repository lookup or from clipboard access, is logged
            // and the method returns false; val keeps whatever had been read by then.
            try
            {
                ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
                // The setting defaults to "1", so recognition stays on unless it is stored as
                // exactly "0"; when it is off, val stays empty and the result is false.
                if (systemSettingRepository.GetValue(SystemSettingKey.开启剪切板识别, "1") != "0")
                {
                    val = Clipboard.GetText();
                    if (!string.IsNullOrEmpty(val))
                    {
                        val = val.Trim();
                    }
                    IsValid = ValidType(val, valueType);
                }
                
            }
            catch (Exception ex)
            {

                LoggerFactory.GetLogger().ErrorAsync("判断剪切板数据类型时出错：" + ex.ToString());
            }
            return IsValid;
        }

        /// <summary>
        /// 值是否属于类型
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="valueType">值类型</param>
        /// <returns></returns>
        public static bool ValidType(string value, ValueTypeInClipboard valueType)
        {
            bool IsValid = false;
            // Null or empty input, and any type without a case, give false.
            if (!string.IsNullOrEmpty(value))
            {
                switch (valueType)
                {
                    case ValueTypeInClipboard.MobileOrTel:
                        IsValid = StringHelper.IsTel(value);
                        break;
                    case ValueTypeInClipboard.Name:
                        // Only one CJK ideograph is required, so "A张" (length 2) passes, while
                        // "张三丰五" (length 4) fails.
                        if (Regex.Match(value, "[\u4e00-\u9fa5]").Success&&value.Length>=2&&value.Length<=3)
                        {
                            IsValid =  true;
                        }
                        break;
                    case ValueTypeInClipboard.Barcode:
                        // The value needs exactly 13 characters, all digits as judged by
                        // StringHelper.IsNumber, starting with "69"; "6901234567890" passes.
                        if (value.IndexOf("69") == 0 && value.Length == 13 && StringHelper.IsNumber(value))
                        {
                            IsValid = true;
                        }
                        break;
                    case ValueTypeInClipboard.ProductName:
                        if (Regex.Match(value, "[\u4e00-\u9fa5]").Success && value.Length >= 4 && value.Length <= 14)
                        {
                            IsValid =  true;
                        }
                        break; 
                    case ValueTypeInClipboard.IpAddress:
                        IsValid = StringHelper.IsIPAddress(value);
                        break;
                    default:
                        break;
                }
            }
            return IsValid;
        }
    }
}
