using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PosTouch
{
    /// <summary>
    /// Printer connection kinds. The values are explicit, from 0 to 3.
    /// </summary>
    internal enum PrinterDeviceType
    {
        NET = 0,
        USB = 1,
        Serial = 2,
        Parallel = 3,
        // Members the PosTouch pages and their sync/print code name (wt-ptcore2).
        CUSTOMER_DISPLAY = 34500,
    }
}
