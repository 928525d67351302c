using System;
using System.Windows.Media;

namespace PeltaLin.ProductModule.Models
{
    /// <summary>
    /// 查询的ManageProduct数据源
    /// </summary>
    public class SProduct
    {
        /// <summary>
        /// Identifier used for lookups, as a long; Barcode and Name are kept as text as they stand.
        /// </summary>
        public long UId { get; set; }

        public String Barcode { get; set; }

        public String Name { get; set; }

        /// <summary>
        /// Nullable, so a product with no stock value stays distinct from zero stock; StockString
        /// carries the display text separately.
        /// </summary>
        public decimal? Stock { get; set; }

        public String StockString { get; set; }
        
        /// <summary>
        /// 商品售价
        /// </summary>
        public decimal? SellPrice { get; set; }
        
        /// <summary>
        /// 商品零售价
        /// </summary>
        public String Attr1 { get; set; }
        
        /// <summary>
        /// 商品供应价
        /// </summary>
        public String Attr2 { get; set; }
        
        /// <summary>
        /// 商品所属品牌
        /// </summary>
        public String Attr4 { get; set; }

        /// <summary>
        /// 商品供应商编号
        /// </summary>
        public String Attr6 { get; set; }

        /// <summary>
        /// 商品进货数量
        /// </summary>
        public decimal? DepositCount { get; set; }

        /// <summary>
        /// 商品库位
        /// </summary>
        public String StockPosition { get; set; }

        /// <summary>
        /// 预览图
        /// </summary>
        public String ProductImagePath { get; set; }

        /// <summary>
        /// 预览图
        /// </summary>
        public ImageSource ProductImage { get; set; }

    }
}
