/*
 * Holds one kitchen ticket line: product, category, quantities, prices, remarks, package and
 * attribute data. SetAttributeLists turns the attributes into two parallel display lists, one
 * plain and one with prices. IsReturnProductName decides whether the line is printed as a return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PosTouch._Common.Printer.PrintDataReader.KitchenTicket
{
    public partial class KictchenTicketPrintItemModel
    {
        /// <summary>
        /// 退货商品名称前缀常量
        /// </summary>
        public const string ReturnProductNamePrefix = "【退】";
        public long KDSUid { get; set; }

        /// <summary>
        /// 打印内容标记
        /// </summary>
        public int PrintFlag { get; set; }

        public Product Product { get; set; }

        public string ProductName { get; set; }

        public long CategoryId { get; set; }

        public string CategoryName { get; set; }

        public long CategoryOrder { get; set; }

        public decimal Subtotal { get; set; }

        public decimal TotalOriginalMoney { get; set; }

        public string Attributes { get; set; }
        public string AttributesHasPrice { get; set; }

        /// <summary>
        /// 返回包含所有属性名和值的列表
        /// </summary>
        public List<string> AttributeList { get; set; }

        /// <summary>
        /// 返回包含所有属性名, 属性价格和值的列表
        /// </summary>
        public List<string> AttributeHasPriceList { get; set; }

        /// <summary>
        /// Both lists are rebuilt on every call. An explicit attributes argument wins over
        /// ProductAttributes, and if both are null the lists are left empty rather than null. Each
        /// attribute adds exactly one entry to each list, so the indexes of the two lists match.
        /// </summary>
        public void SetAttributeLists(IEnumerable<ProductAttributePackage> packages, IEnumerable<ProductAttribute> attributes = null)
        {
            // Quantities above this threshold get an "x" suffix.
            const int minusQuantity = 1;
            AttributeList = new List<string>();
            AttributeHasPriceList = new List<string>();

            var items = attributes ?? ProductAttributes;
            if (items == null)
            {
                return;
            }

            foreach (var attribute in items)
            {
                // The first package whose Uid equals the attribute's packageUid is used. The
                // "[name]-" prefix appears only when that package's isOneIngredientMultiDish is 1.
                var package = packages != null ? packages.FirstOrDefault(o => o.Uid == attribute.packageUid) : null;
                var isPackagePrint = package != null && package.isOneIngredientMultiDish == 1;

                var packageName = isPackagePrint ?
                                      string.Format("[{0}]-", package.PackageName) : string.Empty;

                // A quantity of 2 gives "x2"; a quantity of 1 or less gives no suffix.
                var quantityFormat = attribute.quantity > minusQuantity ? ("x" + attribute.quantity) : string.Empty;

                AttributeList.Add(packageName + attribute.attributeName + quantityFormat);
                decimal? price = null;
                // A price is shown only when attributeValue is non-empty and not "0".
                // discountPrice wins when set; otherwise attributeValue is parsed, and text that
                // cannot be parsed gives no price.
                if (!string.IsNullOrEmpty(attribute.attributeValue) && attribute.attributeValue != "0")
                {
                    if (attribute.discountPrice != null)
                    {
                        price = attribute.discountPrice;
                    }
                    else
                    {
                        decimal ptmpPrice;
                        if (decimal.TryParse(attribute.attributeValue, out ptmpPrice))
                        {
                            price = ptmpPrice;
                        }
                    }
                }

                // The format drops trailing zeros: 2.00 gives "¥2" and 2.50 gives "¥2.5". For
                // package "A", name "Spicy", value "2" and quantity 3, the lists get "[A]-Spicyx3"
                // and "[A]-Spicy¥2x3".
                string pstrPrice = price != null ? ((decimal)price).ToString("¥0.##") : string.Empty;
                AttributeHasPriceList.Add(packageName + attribute.attributeName + pstrPrice + quantityFormat);
            }
        }

        public decimal Quantity { get; set; }

        /// <summary>
        /// A null value turns off the quantity-drop test in IsReturnProductName.
        /// </summary>
        public decimal? HistoryQuantity { get; set; }

        public decimal Price { get; set; }

        public string Remark { get; set; }
       /// <summary>
        /// 除去加菜单菜品点单备注
        /// </summary>
        public string PureRemark { get; set; }

        /// <summary>
        /// 套餐
        /// </summary>
        public string Package { get; set; }

        public string PackageUid { get; set; }

        public TicketItemPackage PackageDetail { get; set; }

        /// <summary>
        /// 标准套餐
        /// </summary>
        public TicketItemStandardPackage StandardPackage { get; set; }

        public TakeawayPackage TakeawayPackage { get; set; }

        public string PrintDeviceName { get; set; }

        public bool PackagePrintEnd { get; set; }

        public bool IsIndent { get; set; }

        /// <summary>
        /// 组序号
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 购物车名称
        /// </summary>
        public string CartName { get; set; }

        public decimal TakeAwayNum { get; set; }

        public bool CartPrintEnd { get; set; }

        public string HotpotType { get; set; }

        public int? PrintType { get; set; }

        public bool IsReturnNumbers { get; set; }

        public decimal OnePrintQuantity { get; set; }

        public IEnumerable<KictchenTicketPrintItemModel> PackageProducts { get; set; }

        public IEnumerable<ProductAttribute> ProductAttributes { get; set; }
        
        public AuxiliaryUnitQuantity AuxiliaryUnitQuantity { get; set; }

        public List<TicketItemDiscountDetail> DiscountDetails { get; set; }

        /// <summary>
        /// 判断传入的退货数量是否需要打印“【退】”
        /// </summary>
        /// <returns></returns>
        public bool IsReturnProductName()
        {
            // Any of three cases returns true. The first is PrintFlag 1. The second is a
            // HistoryQuantity above Quantity while PrintType is not 2; for example, history 3,
            // quantity 1 and PrintType null give true. The third is PrintType 2 with
            // IsReturnNumbers set, in which case the quantities are not compared.
            if ((this.PrintFlag == 1)
                || (this.HistoryQuantity.HasValue && (this.HistoryQuantity > this.Quantity)
                && (this.PrintType != 2)
                ) || ((this.PrintType == 2) && this.IsReturnNumbers))
            {
                return true;
            }
            return false;
        }
    }
}
