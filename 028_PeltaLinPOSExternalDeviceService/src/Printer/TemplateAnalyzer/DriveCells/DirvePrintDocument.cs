/*
 * Builds the WPF FlowDocument that is printed: every block cell is rendered, in input order, into
 * one Section, and the page padding is set to 1 on each side.
 */
using System;
using System.Collections.Generic;
using System.Windows.Documents;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    /// <summary>
    /// 驱动单据
    /// </summary>
    public class DirvePrintDocument
    {
        /// <summary>
        /// 生成驱动单据对象
        /// </summary>
        public static FlowDocument CreateDocument(IEnumerable<BlockDriveCell> blocks)
        {
            FlowDocument doc = new FlowDocument();
            Section section = new Section();
            doc.Blocks.Add(section);

            foreach (var block in blocks)
            {
                try
                {
                    // Create runs inside the try, so a block that fails while building, image
                    // loading included, is logged and skipped and the rest still print.
                    section.Blocks.Add(block.Create());
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("[驱动打印]生成元素时报错，先跳过继续打印。",ex);
                }
            }
            doc.PagePadding = new Thickness(1,1,1,1);
            return doc;
        }
    }
}
