using System;
using System.IO;
using System.Text;
using PeltaLin.Infrastructure;

namespace PeltaLin.StockTakingModule
{
    /// <summary>
    /// Helpers of the count page's settings.
    /// </summary>
    internal static class StockTakingHelper
    {
        /// <summary>
        /// The head line of an import file: one product a line, its barcode and counted stock.
        /// </summary>
        internal const string ImportTemplate = "商品条码,盘后库存";

        /// <summary>
        /// Saves an empty import file (its head line) where the cashier picks.
        /// </summary>
        internal static void LoadImportTemplate()
        {
            using (var dialog = new System.Windows.Forms.SaveFileDialog())
            {
                dialog.Title = "保存盘点导入模板".Localize();
                dialog.Filter = "*.csv|*.csv";
                dialog.FileName = "stocktaking_template.csv";
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                File.WriteAllText(dialog.FileName, ImportTemplate.Localize() + Environment.NewLine, Encoding.UTF8);
            }
        }
    }
}
