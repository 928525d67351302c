using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A product and the number of its labels to print, as another screen (the stock-in list)
    /// hands its rows to the label window through LabelPriceTagModuleEvent (held in no part; only
    /// the members the sender and the label window use).
    /// </summary>
    [Serializable]
    public class V_BarcodePrint
    {
        public Product P { get; set; }

        /// <summary>Number of labels: the row's quantity.</summary>
        public decimal Qty { get; set; }
    }
}
