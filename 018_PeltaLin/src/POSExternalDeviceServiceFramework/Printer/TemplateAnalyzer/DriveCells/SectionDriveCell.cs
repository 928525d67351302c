/*
 * Groups child blocks into one WPF Section. When this cell's block is built, each entry in Blocks
 * is turned into a block by its own Create, in list order.
 */
using System.Collections.Generic;
using System.Windows.Documents;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    using System.Collections.Generic;
    using System.Windows.Documents;

    /// <summary>
    /// 文档区
    /// </summary>
    public class SectionDriveCell : BlockDriveCell
    {
        /// <summary>
        /// Exposed through Blocks without a setter, so callers add children to this same list and
        /// it is never null.
        /// </summary>
        private List<BlockDriveCell> blocks = new List<BlockDriveCell>();
        public List<BlockDriveCell> Blocks
        {
            get { return this.blocks; }
        }

        protected override Block CreateBlockElement()
        {
            Section section = new Section();
            foreach (var block in this.blocks) {
                section.Blocks.Add(block.Create());
            }

            return section;
        }
    }
}
