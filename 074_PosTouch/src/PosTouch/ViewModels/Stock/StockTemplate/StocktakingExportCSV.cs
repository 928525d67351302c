/*
 * Exports a stocktaking list to a CSV file chosen by the user, taking either cached inventory
 * products or stock template item view-models. Each Do overload builds the whole text first, then
 * shows a save dialog, and writes only when the user confirms. Each row holds a running number,
 * category, name and barcode, plus an original-stock column when requested, with the text fields
 * quoted by csvField. createCSV writes the file as UTF-8 and reports either success or the
 * exception message in a message box. StockTakingCasheItem is a separate serializable pair of a
 * unit id and a new stock value.
 */
using PeltaLin;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace PosTouch.ViewModels.Stock.StockTemplate
{
    [Serializable]
    public class StockTakingCasheItem
    {
        public long UnitUid { get; set; }
        public decimal NewStock { get; set; }
    }

    class StocktakingExportCSV
    {
        internal static void Do(List<CurrentAppCache.InventoryProduct> totalInventoryProducts, bool isStocktakingLookOrginal)
        {
            string content = getContentForCSV(totalInventoryProducts, isStocktakingLookOrginal);
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.Title = "选择导出盘点清单路径".Localize();
                sfd.Filter = "*.csv|*.csv";
                // The default name carries the current time down to the second, so two exports
                // made a second apart get different names.
                sfd.FileName = "stocktaking_" + DateTime.Now.ToString("yyMMddHHmmss") + ".csv";
                // Any result other than OK returns without writing, and the text already built is
                // discarded.
                if (sfd.ShowDialogEx() != DialogResult.OK)
                {
                    return;
                }
                createCSV(sfd.FileName, content);
            }
        }

        internal static void Do(List<StockTemplateProductItemViewModel> totalInventoryProducts, bool isStocktakingLookOrginal)
        {
            string content = getContentForCSV(totalInventoryProducts, isStocktakingLookOrginal);
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.Title = "选择导出盘点清单路径".Localize();
                sfd.Filter = "*.csv|*.csv";
                sfd.FileName = "stocktaking_" + DateTime.Now.ToString("yyMMddHHmmss") + ".csv";
                if (sfd.ShowDialogEx() != DialogResult.OK)
                {
                    return;
                }
                createCSV(sfd.FileName, content);
            }
        }

        private static string getContentForCSV(List<CurrentAppCache.InventoryProduct> totalInventoryProducts, bool isStocktakingLookOrginal)
        {
            // The counter is pre-incremented, so the first data row is numbered 1.
            var rowNumber = 0;
            StringBuilder sb = new StringBuilder();
            // The header and the rows must agree: the original-stock column is added to both only
            // when isStocktakingLookOrginal is true.
            if (isStocktakingLookOrginal)
            {
                sb.AppendLine("序号,分类,品名,条码,原库存".Localize());
            }
            else
            {
                sb.AppendLine("序号,分类,品名,条码".Localize());
            }
            foreach (CurrentAppCache.InventoryProduct item in totalInventoryProducts)
            {
                sb.Append((++rowNumber).ToString());
                sb.Append(",");
                sb.Append(csvField(item.CategoryName));
                sb.Append(",");
                sb.Append(csvField(item.Name));
                // A tab character is placed at the start of the barcode cell. The barcode itself
                // is written as it is, without going through csvField.
                sb.Append(",\t");
                sb.Append(item.Barcode);
                if (isStocktakingLookOrginal)
                {
                    sb.Append(",");
                    // A null AgoStock is written as 0.
                    sb.Append((item.AgoStock ?? 0).ToString());
                }
                sb.AppendLine();
            }
            return sb.ToString();
        }

        private static string getContentForCSV(List<StockTemplateProductItemViewModel> totalInventoryProducts, bool isStocktakingLookOrginal)
        {
            var rowNumber = 0;
            StringBuilder sb = new StringBuilder();
            if (isStocktakingLookOrginal)
            {
                sb.AppendLine("序号,分类,品名,条码,原库存".Localize());
            }
            else
            {
                sb.AppendLine("序号,分类,品名,条码".Localize());
            }
            foreach (StockTemplateProductItemViewModel item in totalInventoryProducts)
            {
                sb.Append((++rowNumber).ToString());
                sb.Append(",");
                sb.Append(csvField(item.CategoryName));
                sb.Append(",");
                sb.Append(csvField(item.Name));
                sb.Append(",\t");
                sb.Append(item.Barcode);
                if (isStocktakingLookOrginal)
                {
                    sb.Append(",");
                    // Here the original stock is the product's current stock, and a null
                    // BelongProduct writes 0.
                    sb.Append((item.BelongProduct?.stock ?? 0).ToString());
                }
                sb.AppendLine();
            }
            return sb.ToString();
        }
        private static string csvField(string value)
        {
            // Null values, and values with no comma, quote, CR or LF, pass through unchanged. A
            // null appends nothing, leaving that cell empty.
            if (value == null || value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
            {
                return value;
            }
            // Embedded quotes are doubled and the whole value is wrapped in quotes: a"b,c becomes
            // "a""b,c".
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        private static void createCSV(string fileName, string content)
        {
            try
            {
                // FileMode.Create replaces an existing file of the same name.
                using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    // A StreamWriter given Encoding.UTF8 writes a byte order mark before the
                    // content.
                    using (StreamWriter sw = new StreamWriter(fs, Encoding.UTF8))
                    {
                        sw.Flush();
                        sw.Write(content);
                        sw.Flush();
                        sw.Close();
                    }
                }
                AppMessageBox.Show("导出成功！".Localize(), FormStartPosition.CenterScreen);
            }
            catch (Exception e)
            {
                // Any failure while opening or writing is shown with its message instead of being
                // thrown to the caller.
                AppMessageBox.Show("导出盘点清单失败：".Localize() + e.Message, FormStartPosition.CenterScreen);
            }
        }
    }
}
