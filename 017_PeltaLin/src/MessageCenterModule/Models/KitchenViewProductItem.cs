using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.MessageCenterModule.Models
{
    /// <summary>
    /// There are no JsonProperty attributes, so Newtonsoft.Json uses member names exactly as
    /// written. sdkProductAttributes starts as an empty list, while materialRecipes starts as null.
    /// </summary>
    class KitchenViewProductItem
    {
        /// <summary>
        /// 商品名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 套餐名称
        /// </summary>
        public string comboName { get; set; }

        /// <summary>
        /// 商品单价
        /// </summary>
        public decimal price { get; set; }
        
        /// <summary>
        /// 商品数量
        /// </summary>
        public decimal qty { get; set; }

        /// <summary>
        /// 单品项备注
        /// </summary>
        public string remarks { get; set; }

        /// <summary>
        /// 优惠价格
        /// </summary>
        public decimal PromotionalPrice { get; set; }

        /// <summary>
        /// 规格
        /// </summary>
        public string Specification { get; set; }

        /// <summary>
        /// 扫码属性
        /// </summary>
        public List<ProductAttribute> sdkProductAttributes { get; set; } = new List<ProductAttribute>();

        /// <summary>
        /// 配方
        /// </summary>
        public List<MaterialRecipe> materialRecipes { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string barcode { get; set; }
    }
}
