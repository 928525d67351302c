/*
 * A plain row of display strings for one product of a scale rule; RowNo is rewritten per page, and
 * no property raises change notification.
 */
using PeltaLin.Core;

namespace PeltaLin.ScaleTool.ViewModels
{
    public class ScaleProdcutViewModel : Bindable
    {
        public int RowNo { get; set; }

        public string ProductName { get; set; }

        public string Barcode { get; set; }

        public string UnitName { get; set; }

        public string CatergoryName { get; set; }

        public string PLUCode { get; set; }

        public string CountType { get; set; }

        public string SalePrice { get; set; }
    }
}
