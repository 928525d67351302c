/*
 * Declares a DriveRow subtype whose CellType is hidden with new, not overridden, and returns
 * Unknown only when read through this type.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    class TableCellDriveRow:DriveRow
    {
        public new DriveCellType CellType
        {
            get { return DriveCellType.Unknown; }
        }
    }
}
