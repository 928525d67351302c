using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Infrastructure.Localization;

namespace PeltaLin
{
    /// <summary>
    /// Translates keys of one category. The texts come from the mapped ILocalizeReader into a
    /// table per category and language (columns Key and Value), read once; the mapped
    /// ILocalizeFilter, if any, chooses among rows of the same key.
    /// </summary>
    public class Localize
    {
        private static readonly DataSet languageKnowledge = new DataSet();
        private static readonly object syncRoot = new object();

        private readonly string category;

        public Localize(string category)
        {
            this.category = category;
        }

        /// <summary>
        /// The language read; the current UI culture by default.
        /// </summary>
        public static string Language { get; set; } = CultureInfo.CurrentUICulture.Name;

        /// <summary>
        /// Returns the key itself when it has no text, or "" when defaultEmpty is set.
        /// </summary>
        public string Translate(string key, bool defaultEmpty = false)
        {
            string notFound = defaultEmpty ? string.Empty : key;
            if (string.IsNullOrEmpty(key))
            {
                return notFound;
            }

            DataTable table = GetTable();
            if (table == null || !table.Columns.Contains("Key") || !table.Columns.Contains("Value"))
            {
                return notFound;
            }

            IEnumerable<DataRow> rows;
            lock (syncRoot)
            {
                rows = table.Rows.Cast<DataRow>().Where(r => r["Key"]?.ToString() == key).ToList();
            }
            var filter = InstanceFactory.GetObject<ILocalizeFilter>(null, true);
            if (filter != null)
            {
                rows = filter.Filter(key, rows);
            }

            string text = rows?.Select(r => r["Value"]?.ToString()).FirstOrDefault(v => !string.IsNullOrEmpty(v));
            return text ?? notFound;
        }

        /// <summary>
        /// Texts looked up under their key (the member name) in the "Full" category; without a
        /// text, the Chinese source text is given.
        /// </summary>
        public static string Key_已发送打印机 => "Key_已发送打印机".Localize(defaultText: "已发送打印机");

        public static string Key_未设置价签模板 => "Key_未设置价签模板".Localize(defaultText: "未设置价签模板");

        public static string Key_RFID打印机型号选择有误无法打印请确认 => "Key_RFID打印机型号选择有误无法打印请确认".Localize(defaultText: "RFID打印机型号选择有误，无法打印，请确认");

        public static string Key_RFID打印机SDK未下载无法打印请确认 => "Key_RFID打印机SDK未下载无法打印请确认".Localize(defaultText: "RFID打印机SDK未下载，无法打印，请确认");

        public static string Key_条码超过14位无法发送到RFID打印机请确认 => "Key_条码超过14位无法发送到RFID打印机请确认".Localize(defaultText: "条码超过14位，无法发送到RFID打印机，请确认");

        public static string Key_条码含字符无法发送到RFID打印机请确认 => "Key_条码含字符无法发送到RFID打印机请确认".Localize(defaultText: "条码含字符，无法发送到RFID打印机，请确认");

        /// <summary>
        /// A format: {0} is the reason.
        /// </summary>
        public static string Key_请求Rfid数量出错原因为0 => "Key_请求Rfid数量出错原因为0".Localize(defaultText: "请求Rfid数量出错，原因为：{0}");

        private DataTable GetTable()
        {
            string tableName = category + "." + Language;
            lock (syncRoot)
            {
                if (!languageKnowledge.Tables.Contains(tableName))
                {
                    var reader = InstanceFactory.GetObject<ILocalizeReader>(null, true);
                    if (reader == null)
                    {
                        return null;
                    }
                    reader.Read(languageKnowledge, category, Language, tableName);
                    if (!languageKnowledge.Tables.Contains(tableName))
                    {
                        languageKnowledge.Tables.Add(tableName);
                    }
                }
                return languageKnowledge.Tables[tableName];
            }
        }
    }
}
