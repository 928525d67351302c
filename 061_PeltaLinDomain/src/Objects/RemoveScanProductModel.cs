/*
 * Identifies products to remove from a scan by barcode list, scan batch id and an optional point,
 * plus a refresh flag.
 */
using PeltaLin.Core.Json;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PeltaLin.Domain.Objects
{
    public class RemoveScanProductModel
    {
        public IEnumerable<string> BarCodeList { get; set; }

        public Guid CurrentScanBacth { get; set; }

        public bool IsRefresh { get; set; }

        public PointF? ProductPoint { get; set; }
    }
}
