/*
 * A block that nests other blocks: each child's Create result goes into one WPF Section in list
 * order, and this cell's own margin, padding and border from the base Create wrap the group. An
 * exception from any child leaves this method, so in DirvePrintDocument the whole section is
 * skipped.
 */
using System.Collections.Generic;
using System.Windows.Documents;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    /// <summary>
    /// 块元素集合
    /// </summary>
    public class SectionDriveCell : BlockDriveCell
    {
        /// <summary>
        /// 块单元集合
        /// </summary>
        public List<BlockDriveCell> Blocks
        {
            get { return this.blocks; }
        }
        private List<BlockDriveCell> blocks = new List<BlockDriveCell>();
        protected override Block CreateBlockElement()
        {
            var section = new Section();
            foreach (var block in blocks)
            {
                section.Blocks.Add(block.Create());
            }
            return section;
        }
    }
}
