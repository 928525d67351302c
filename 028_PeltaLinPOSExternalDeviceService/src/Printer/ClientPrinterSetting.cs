/*
 * Plain settings for one client printer: restaurant area uids, a total-printer flag, order
 * sources, a sort type and two nullable integers.
 */
using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public class ClientPrinterSetting
    {
        public IEnumerable<long> RestaurantAreaUids { get; set; }
        public bool IsTotalPrinter { get; set; }
        public IEnumerable<int> OrderSources { get; set; }
        public PrintSortType PrintSortType { get; set; }
        public int? PrintSize { get; set; }
        public int? IsPrintDifTasteInSameProduct { get; set; }
    }
}
