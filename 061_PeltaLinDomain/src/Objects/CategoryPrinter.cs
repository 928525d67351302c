/*
 * Links one category to the printers it prints on for a user, keeping the printer uids and their
 * per-printer settings as comma-separated text, and builds that link from a database row.
 */
namespace PeltaLin.Domain.Objects
{
    using System.Data;
    using System.Data.SQLite;
    using PeltaLin.Infrastructure.Extensions;

    /// <summary>
    /// Description of Printer
    /// </summary>
    public class CategoryPrinter
    {
        /// <summary>
        /// The user Id.
        /// </summary> 
        public long UserId
        {
            get; set;
        }

        public long CategoryUid
        {
            get; set;
        }
        /// <summary>
        /// 关联的UIDs 逗号分隔
        /// </summary>
        public string PrinterUids
        {
            get; set;
        }
        /// <summary>
        /// 记录关联打印机的设置 逗号分隔
        /// </summary>
        public string PrinterSetting
        {
            get; set;
        }

        /// <summary>
        /// Maps a row whose columns are userId, categoryUid, printerUids and printerSetting; the
        /// two text fields are copied as stored, without splitting, so callers split them on
        /// commas.
        /// </summary>
        internal static CategoryPrinter Create(DataRow row)
        {
            
            return new CategoryPrinter()
            {
                UserId = row.GetValue<long>("userId"),
                CategoryUid =  row.GetValue<long>("categoryUid"),
                PrinterUids = row.GetValue<string>("printerUids"),
                PrinterSetting = row.GetValue<string>("printerSetting")
            };
        }
    }
}
