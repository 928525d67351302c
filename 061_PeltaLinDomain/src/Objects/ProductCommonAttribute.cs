/*
 * Holds a product's extended attributes taken from a local table row, such as reward points,
 * appointment, timing, batch and serial-number switches, price limits and stock position. Create
 * copies the columns from a DataRow, using GetNullableValue for the int? and decimal? properties.
 * The extension class answers common questions about these attributes while accepting a null
 * attribute object. For a null object the boolean checks return false, GetRewardPoint returns null
 * and GetRewardPointType returns zero. Switches are stored as ints, and the checks shown treat
 * only the value 1 as on.
 */
using Newtonsoft.Json;
using System;
using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 产品属性(多单位、多条码、限价、自动折扣)
    /// </summary>
    [Serializable]
    public class ProductCommonAttribute
    {
        /// <summary>
        /// 商品uId
        /// </summary>
        public long ProductUId { get; set; }
        /// <summary>
        /// 商户Userid
        /// </summary>
        public long UserId { get; set; }
        /// <summary>
        /// 会当返利积分
        /// </summary>
        public decimal RewardPoint { get; set; }
        /// <summary>
        /// 可预约
        /// </summary>
        public int CanAppointed { get; set; }
        /// <summary>
        /// 计时产品：是计时产品时，能根据isTiming等参数判断所属的类型
        /// </summary>
        public int? IsTiming { get; set; }
        /// <summary>
        /// 分钟后销售价
        /// </summary>
        public int? MinutesForSalePrice { get; set; }
        /// <summary>
        /// 至少相关分钟
        /// </summary>
        public int? AtLeastMinutes { get; set; }

        /// <summary>
        /// 至少核销金额
        /// </summary>
        public decimal? AtLeastAmount { get; set; }

        /// <summary>
        /// 分钟后免费
        /// </summary>
        public int? MinutesForFree { get; set; }
        /// <summary>
        /// 启用序列号
        /// </summary>
        public int? enableSN { get; set; }
        /// <summary>
        /// PLU码
        /// </summary>
        public string pluCode { get; set; }
        /// <summary>
        /// 启用批次
        /// </summary>
        public int? enableBatch { get; set; }
        ///<summary>
        ///库存扣减方式
        ///</summary>
        public int? stockDeductionType{ get; set; }
        /// <summary>
        /// 返利积分占比
        /// </summary>
        public decimal RewardPointType { get; set; }
        /// <summary>
        /// 条码秤
        /// </summary>
        public int? isBarcodeScale { get; set; }
        /// <summary>
        /// 押金期限
        /// </summary>
        public int? DepositValidDays { get; set; }
        /// <summary>
        /// 库位
        /// </summary>
        public string StockPosition { get; set; }
        /// <summary>
        /// 新品
        /// </summary>
        public int IsNewly { get; set; }
        /// <summary>
        /// 零售价
        /// </summary>
        public decimal SellPrice { get; set; }
        /// <summary>
        /// 允许包装
        /// </summary>
        public int IsPacking { get; set; }

        /// <summary>
        /// 启用防伪追溯
        /// </summary>
        public int EnableTraceabilityCode { get; set; }

        /// <summary>
        /// 限价
        /// </summary>
        public decimal? limitMinSellPrice { get; set; }

        /// <summary>
        /// 中药展示名
        /// </summary>
        public string rShopDisplayName { get; set; }

        /// <summary>
        /// 允许退货 0：否，1：是
        /// </summary>
        public short? allowStockFlowOutReturn { get; set; }
        

        /// <summary>
        /// Reads each mapped column by its camelCase name, with GetValue for plain properties and
        /// GetNullableValue for nullable ones, so for example the isTiming column goes into the
        /// int? property IsTiming.
        /// </summary>
        public static ProductCommonAttribute Create(DataRow row)
        {
            var productCommon = new ProductCommonAttribute
            {
                ProductUId = row.GetValue<long>("productUid"),
                UserId = row.GetValue<long>("userId"),
                RewardPoint = row.GetValue<decimal>("rewardPoint"),
                CanAppointed = row.GetValue<int>("canAppointed"),
                IsTiming = row.GetNullableValue<int>("isTiming"),
                MinutesForSalePrice = row.GetNullableValue<int>("minutesForSalePrice"),
                AtLeastMinutes = row.GetNullableValue<int>("atLeastMinutes"),
                pluCode = row.GetValue<string>("pluCode"),
                enableBatch = row.GetNullableValue<int>("enableBatch"),
                RewardPointType = row.GetValue<decimal>("rewardPointType"),
                stockDeductionType = row.GetNullableValue<int>("stockDeductionType"),
                enableSN = row.GetNullableValue<int>("enableSN"),
                isBarcodeScale = row.GetNullableValue<int>("isBarcodeScale"),
                StockPosition = row.GetValue<string>("stockPosition"),
                IsNewly = row.GetValue<int>("isNewly"),
                AtLeastAmount = row.GetNullableValue<decimal>("atLeastAmount"),
                DepositValidDays = row.GetNullableValue<int>("depositValidDays"),
                MinutesForFree = row.GetNullableValue<int>("minutesForFree"),
                SellPrice = row.GetValue<decimal>("sellPrice"),
                limitMinSellPrice = row.GetNullableValue<decimal>("limitMinSellPrice"),
                IsPacking = row.GetValue<int>("isPacking"),
                EnableTraceabilityCode = row.GetValue<int>("enableTraceabilityCode"),
                rShopDisplayName = row.GetValue<string>("rShopDisplayName"),
            };
            return productCommon;
        }
    }

    /// <summary>
    /// Extension methods that let callers ask about a product's attributes without first checking
    /// the attribute object for null.
    /// </summary>
    public static class ProductCommonAttributeExtensions
    {
        /// <summary>
        /// 是否可预约
        /// </summary>
        /// <param name="pCommonAttr"></param>
        /// <returns></returns>
        public static bool GetIsCanAppointed(this ProductCommonAttribute pCommonAttr)
        {
            // A null attribute object means the product cannot be appointed; otherwise only
            // CanAppointed equal to 1 counts, so 0 or 2 both give false.
            if (pCommonAttr == null)
                return false;
            return (pCommonAttr.CanAppointed == 1);
        }
        /// <summary>
        /// 获取返利积分类型
        /// </summary>
        /// <param name="pCommonAttr">扩展属性对象</param>
        /// <returns></returns>
        public static decimal? GetRewardPointType(this ProductCommonAttribute pCommonAttr)
        {
            // Unlike GetRewardPoint, a null object yields 0 here rather than null, so callers
            // cannot tell a missing attribute from a zero ratio.
            if (pCommonAttr == null)
                return new decimal();
            return pCommonAttr.RewardPointType;
        }

        /// <summary>
        /// 获取商品返利积分
        /// </summary>
        /// <param name="pCommonAttr">扩展属性对象</param>
        /// <returns></returns>
        public static decimal? GetRewardPoint(this ProductCommonAttribute pCommonAttr)
        {
            // A null object yields null, which lets callers tell a missing attribute apart from a
            // RewardPoint of 0.
            if (pCommonAttr == null)
                return null;
            return pCommonAttr.RewardPoint;
        }

        /// <summary>
        /// 是否计时产品
        /// </summary>
        /// <param name="productCommonAttribute"></param>
        /// <returns></returns>
        public static bool GetIsTimingProduct(this ProductCommonAttribute productCommonAttribute)
        {
            // Only IsTiming equal to 1 marks a timing product; null, 0 or 2 all return false, as
            // does a null attribute object.
            if (productCommonAttribute == null || productCommonAttribute.IsTiming == null ||
                productCommonAttribute.IsTiming != 1)
            {
                return false;
            }
            return true;
        }

        //获取计时产品对象
        public static V_TimingProduct GetTimingProduct(this ProductCommonAttribute productCommonAttribute, Product product)
        {
            // A null attribute gives null here because GetIsTimingProduct returns false for it;
            // otherwise the product and the attributes are handed to the V_TimingProduct
            // constructor.
            if (!productCommonAttribute.GetIsTimingProduct())
                return null;
            return new V_TimingProduct(product, productCommonAttribute);
        }

        /// <summary>
        /// 是否启用批次
        /// </summary>
        /// <param name="pCommonAttr"></param>
        /// <returns></returns>
        public static bool GetIsEnableBatch(this ProductCommonAttribute pCommonAttr)
        {
            if (pCommonAttr == null)
                return false;
            // Comparing a null int? with 1 is already false, so the result is true only when
            // enableBatch is exactly 1.
            return pCommonAttr.enableBatch == 1 && pCommonAttr.enableBatch.HasValue;
        }

        /// <summary>
        /// 是否允许包装
        /// </summary>
        /// <param name="pCommonAttr"></param>
        /// <returns></returns>
        public static bool GetIsPacking(this ProductCommonAttribute pCommonAttr)
        {
            if (pCommonAttr == null)
                return false;
            // IsPacking is a plain int, so 1 means packing is allowed and any other value means it
            // is not.
            return pCommonAttr.IsPacking == 1;
        }
        
        /// <summary>
        /// 是否启用序列号
        /// </summary>
        /// <param name="pCommonAttr"></param>
        /// <returns></returns>
        public static bool GetIsEnableSN(this ProductCommonAttribute pCommonAttr)
        {
            if (pCommonAttr == null)
                return false;
            // As with batches, the result is true only when enableSN is exactly 1, and null or any
            // other value gives false.
            return pCommonAttr.enableSN == 1 && pCommonAttr.enableSN.HasValue;
        }
    }
}
