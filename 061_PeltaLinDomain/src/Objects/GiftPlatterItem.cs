using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 购物车中，赠菜商品对象
    /// </summary>
    [Serializable]
    public class GiftPlatterItem
    {
        #region 下单相关
        public GiftPlatterItem()
        {
        }

        /// <summary>
        /// 赠菜商品Uid
        /// </summary>
        public long productUid { get; set; }

        /// <summary>
        /// 赠菜商品名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 赠菜商品备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 赠菜商品数量
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// 赠菜商品单价
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 赠菜商品原折扣总金额
        /// </summary>
        public decimal originalPrice { get; set; }

        /// <summary>
        /// 赠菜商品的优惠价格——赠菜的价值总和
        /// </summary>
        public decimal PromotionalPrice { get; set; }

        /// <summary>
        /// 赠菜商品单位Uid
        /// </summary>
        public long productUintUid { get; set; }

        /// <summary>
        /// 赠菜商品当前库存数
        /// </summary>
        public decimal? stock { get; set; }

        /// <summary>
        /// 赠菜商品当前库存单位
        /// </summary>
        public string productUint { get; set; }


        /// <summary>
        /// 是否称重商品
        /// </summary> 
        public bool IsWeighProduct
        {
            // This resolves the product repository from the container on every read, so each
            // access costs a lookup. The result is not stored, so it is left out of the serialized
            // state.
            get
            {
                var productRepository = ObjectsContainer.GetObject<IProductRepository>(false);
                return productRepository.IsWeighProduct(productUid);
            }
        }
        #endregion
    }

}
