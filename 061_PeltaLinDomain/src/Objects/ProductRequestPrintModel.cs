/*
 * Shapes a product request for template printing. Each property carries a TemplateFieldAttribute
 * that names the Chinese field label the template refers to. Items is marked TemplateList as the
 * repeating set of ProductRequestProductItemPrintModel rows.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class ProductRequestPrintModel
    {
        private string datetime;

        [TemplateFieldAttribute("申请时间")]
        public string Datetime
        {
            get { return datetime; }
            // The setter stores the text as given. No date parsing or formatting happens here, so
            // callers pass the already formatted string.
            set
            {
                datetime = value;
            }
        }
       [TemplateFieldAttribute("配货门店")]
        public string TargetUser { get; set; }

        [TemplateFieldAttribute("总数量")]
        public decimal Quantity { get; set; }

        /// <summary>
        /// "0.##" is a .NET custom numeric format that shows at most two decimals and drops
        /// trailing zeros, so 12.50 gives 12.5 and 12.00 gives 12. Only the nullable amounts carry
        /// NullText.
        /// </summary>
        [TemplateFieldAttribute("合计", Format = "0.##",NullText="***")]
        public decimal? TotalAmount { get; set; }

        [TemplateFieldAttribute("备注")]
        public string Remark { get; set; }

        [TemplateList]
       public List<ProductRequestProductItemPrintModel> Items{ get; set; }

    }

    public class ProductRequestProductItemPrintModel
    {


        [TemplateFieldAttribute("颜色")]
        public string Color { get; set; }

        [TemplateFieldAttribute("尺码")]
        public string Size { get; set; }
        [TemplateFieldAttribute("规格")]
        public string Specification { get; set; }

        [TemplateFieldAttribute("品名")]
        public string ProductName { get; set; }

        [TemplateFieldAttribute("单位")]
        public string ProductUnitName { get; set; }

        /// <summary>
        /// SellPrice and Price use the same format and NullText as TotalAmount. Quantity is a
        /// non-nullable decimal and has neither.
        /// </summary>
        [TemplateFieldAttribute("售价", Format = "0.##", NullText = "***")]
        public decimal? SellPrice { get; set; }

       [TemplateFieldAttribute("订货价", Format = "0.##", NullText = "***")]
        public decimal? Price { get; set; }

       [TemplateFieldAttribute("数量")]
        public decimal Quantity { get; set; }
    }
}
