/*
 * Builds the multi-line text for a table card from a TableDisplayContent and a comma-separated
 * settings string of codes "1" to "8". GetTableText checks each code through IsSelected and
 * appends the matching field as one line, always in the fixed order 1 to 8, whatever order the
 * settings list them in.
 */
using System;
using System.Linq;
using System.Text;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// 桌台卡位展示信息格式化（服务时间、菜品数量、出餐数量、定金、备注、收银员、客户类别、服务员）.
    /// </summary>
    public static class TableDisplayContentFormatter
    {
        /// <summary>
        /// Codes as they appear in the settings string. IsSelected compares them exactly after
        /// trimming, so " 2" matches DishesCount but "02" does not.
        /// </summary>
        public const string ServiceTime = "1";
        public const string DishesCount = "2";
        public const string ServeOfFoodCount = "3";
        public const string Deposit = "4";
        public const string Remark = "5";
        public const string Cashier = "6";
        public const string CustomerCategory = "7";
        public const string Guider = "8";

        public static bool IsSelected(string tableDisplaySettings, string setting)
        {
            if (string.IsNullOrEmpty(tableDisplaySettings) || string.IsNullOrEmpty(setting))
            {
                return false;
            }
            // For "1,,3" the split drops the empty entry and leaves "1" and "3", so ServiceTime is
            // selected and DishesCount is not.
            return tableDisplaySettings.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(T => T.Trim()).Contains(setting);
        }

        /// <summary>
        /// 根据设置返回按键顺序拼接的展示文本。
        /// </summary>
        public static string GetTableText(TableDisplayContent content, string tableDisplaySettings)
        {
            if (content == null || string.IsNullOrEmpty(tableDisplaySettings))
            {
                return string.Empty;
            }

            var sb = new StringBuilder();
            AppendLineIfSelected(sb, tableDisplaySettings, ServiceTime, content.ServiceTime);
            AppendLineIfSelected(sb, tableDisplaySettings, DishesCount, content.DishesCountInfo);
            AppendLineIfSelected(sb, tableDisplaySettings, ServeOfFoodCount, content.ServeOfFoodCountInfo);
            AppendLineIfSelected(sb, tableDisplaySettings, Deposit, content.DepositInfo);
            AppendLineIfSelected(sb, tableDisplaySettings, Remark, TrimRemark(content.RemarkInfo));
            AppendLineIfSelected(sb, tableDisplaySettings, Cashier, content.CashierInfo);
            AppendLineIfSelected(sb, tableDisplaySettings, CustomerCategory, content.CustomerCategoryInfo);
            AppendGuiderLineIfSelected(sb, tableDisplaySettings, content.GuiderInfo);
            // Each appended line ends with a newline, so the result has a trailing line break. It
            // is empty when nothing is selected, or when every selected field is empty and Guider
            // is not selected.
            return sb.ToString();
        }

        private static void AppendLineIfSelected(StringBuilder sb, string settings, string setting, string text)
        {
            if (!IsSelected(settings, setting) || string.IsNullOrEmpty(text))
            {
                return;
            }
            sb.Append(text);
            sb.AppendLine();
        }

        private static void AppendGuiderLineIfSelected(StringBuilder sb, string settings, string guiderInfo)
        {
            if (!IsSelected(settings, Guider))
            {
                return;
            }
            // Unlike the other fields, a selected guider always yields a line, with "-" for a
            // missing name.
            sb.Append(string.IsNullOrEmpty(guiderInfo) ? "-" : guiderInfo);
            sb.AppendLine();
        }

        private static string TrimRemark(string remarkInfo)
        {
            if (string.IsNullOrEmpty(remarkInfo))
            {
                return remarkInfo;
            }
            // A 10-character remark keeps characters 0 to 7. Null or empty passes through and is
            // then skipped by AppendLineIfSelected.
            return remarkInfo.Length <= 8 ? remarkInfo : remarkInfo.Substring(0, 8);
        }
    }
}
