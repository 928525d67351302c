using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects.SelfService
{
    /// <summary>
    /// Order placed through self-service, carrying its lines, payments and extra data.
    /// </summary>
    [Serializable]
    public class SelfServiceOrder
    {
        /// <summary>
        /// 订单Id
        /// </summary>
        public long id { get; set; }

        /// <summary>
        /// 订单编号
        /// </summary>
        public string orderNo { get; set; }

        /// <summary>
        /// 下单用户ID
        /// </summary>
        public string customerNumber { get; set; }

        /// <summary>
        /// 下单用户联系方式
        /// </summary>
        public string customerTel { get; set; }

        /// <summary>
        /// 下单用户姓名
        /// </summary>
        public string customerName { get; set; }

        /// <summary>
        /// 订单人数
        /// </summary>
        public int? peopleNum { get; set; }

        /// <summary>
        /// 区域名称
        /// </summary>
        public string restaurantAreaName { get; set; }

        /// <summary>
        /// 桌台名称
        /// </summary>
        public string restaurantTableName { get; set; }

        /// <summary>
        /// 订单备注
        /// </summary>
        public string comment { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 接待员工
        /// </summary>
        public long? guiderUid { get; set; }

        /// <summary>
        /// 状态0：报单1：已完成2：部分退款3：已退货
        /// </summary>
        public int? status { get; set; }

        /// <summary>
        /// 总金额
        /// </summary>
        public decimal totalAmount { get; set; }

        /// <summary>
        /// 开台费
        /// </summary>
        public decimal seatingFee { get; set; }

        /// <summary>
        /// 服务费
        /// </summary>
        public decimal serviceFee { get; set; }

        /// <summary>
        /// Lines of the order. Each line's orderNo repeats this order's orderNo.
        /// </summary>
        public List<SelfServiceOrderItem> orderItems { get; set; }

        /// <summary>
        /// Payment records. Each carries the order id and the order number.
        /// </summary>
        public List<SelfServiceOrderPayInfo> orderPayInfos { get; set; }

        /// <summary>
        /// Free-form extra data, passed through as text.
        /// </summary>
        public string extData { get; set; }
    }

    [Serializable]
    public class SelfServiceOrderItem
    {
        /// <summary>
        /// 订单行Id
        /// </summary>
        public long id { get; set; }

        /// <summary>
        /// 订单编号
        /// </summary>
        public string orderNo { get; set; }

        /// <summary>
        /// 商品Id
        /// </summary>
        public long productUid { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string productName { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal productQuantity { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string comment { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string unit { get; set; }

        /// <summary>
        /// Package fields that tie this line to an option group.
        /// </summary>
        public string packageNo { get; set; }
        public long packageUid { get; set; }
        public int packageCount { get; set; }
        public long packageGroupUid { get; set; }
        /// <summary>
        /// Discount types kept as a single string.
        /// </summary>
        public string discountTypes { get; set; }
        public decimal discountPrice { get; set; }

        public List<SelfServiceOrderItemAttribute> orderItemAttributes { get; set; }

        public string extData { get; set; }
    
        /// <summary>
        /// Nullable, unlike the order total, so a line may carry no amount at all.
        /// </summary>
        public decimal? totalAmount { get; set; }
    }

    [Serializable]
    public class SelfServiceOrderItemAttribute
    {
        /// <summary>
        /// productOrderItemId points to the id of the owning SelfServiceOrderItem.
        /// </summary>
        public long id { get; set; }
        public long productOrderItemId { get; set; }
        /// <summary>
        /// 属性唯一标识
        /// </summary>
        public long productAttributeUid { get; set; }

        /// <summary>
        /// 属性组名
        /// </summary>
        public string attributeGroup { get; set; }

        /// <summary>
        /// 属性名称
        /// </summary>
        public string attributeName { get; set; }

        /// <summary>
        /// 属性值
        /// </summary>
        public string attributeValue { get; set; }
    }

    [Serializable]
    public class SelfServiceOrderPayInfo
    {
        public long id { get; set; }
        public long userId { get; set; }
        /// <summary>
        /// 商品订单id
        /// </summary>
        public long productOrderId { get; set; }
        /// <summary>
        /// 订单编号
        /// </summary>
        public string orderNo { get; set; }
        /// <summary>
        /// 支付时间
        /// </summary>
        public DateTime datetime { get; set; }
        /// <summary>
        /// 支付方式编码。具体编码枚举值参考PayMethodCodeEnum
        /// </summary>
        public int payMethodCode { get; set; }
        /// <summary>
        /// 支付名称
        /// </summary>
        public string payMethodName { get; set; }
        /// <summary>
        /// 支付金额
        /// </summary>
        public decimal payAmount { get; set; }
        /// <summary>
        /// 第三方平台订单号
        /// </summary>
        public string extendOrderNo { get; set; }
        /// <summary>
        /// 记录状态（0正常，1已删除，3临时）
        /// </summary>
        public short state { get; set; }
        /// <summary>
        /// Payment number, kept separate from the third-party order number.
        /// </summary>
        public string paymentNo { get; set; }
    }
}
