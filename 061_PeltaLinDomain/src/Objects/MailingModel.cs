using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 获取地址列表
    /// </summary>
    public class GetAddressListRequestModel : BaseApiModel
    {
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime startTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime endTime { get; set; }
        /// <summary>
        /// 搜索
        /// </summary>
        public string search { get; set; }
        /// <summary>
        /// 地址状态
        /// </summary>
        public OrderAddressStatus? status { get; set; }
    }

    /// <summary>
    /// 订单地址
    /// </summary>
    public class OrderAddress
    {
        /// <summary>
        /// Id of the record; the paging cursor of the address list.
        /// </summary>
        public long id { get; set; }

        /// <summary>
        /// 收货地址
        /// </summary>
        public string address { get; set; }

        /// <summary>
        /// 省份
        /// </summary>
        public string province { get; set; }

        /// <summary>
        /// 城市
        /// </summary>
        public string city { get; set; }

        /// <summary>
        /// 区域
        /// </summary>
        public string area { get; set; }
        /// <summary>
        /// 收件人
        /// </summary>
        public string recipient { get; set; }
        /// <summary>
        /// 收件人电话
        /// </summary>
        public string recipientTel { get; set; }
        /// <summary>
        /// 小票编号
        /// </summary>
        public string ticketSN { get; set; }
        /// <summary>
        /// 编号
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// 地址状态
        /// </summary>
        public OrderAddressStatus status { get; set; }
        /// <summary>
        /// 添加人或编辑人编号
        /// </summary>
        public int userId { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime sysCreateTime { get; set; }
        /// <summary>
        /// 邮寄备注信息
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 快递编号
        /// </summary>
        public string expressNo { get; set; }
        /// <summary>
        /// 指定快递单号
        /// </summary>
        public string mailingNo { get; set; }
        /// <summary>
        /// 商品列表
        /// </summary>
        public IEnumerable<MailingItem.OrderItem> productItems { get; set; }
        /// <summary>
        /// 获取联系地址
        /// </summary>
        public string GetFullAddress()
        {
            // Parts are joined with no separators, in the order province, city, area, address.
            StringBuilder sb = new StringBuilder();
            sb.Append(province);
            // The city is skipped when it equals the province, so "X" and "X" print once instead
            // of "XX".
            if (province != city)
            {
                sb.Append(city);
            }
            sb.Append(area);
            sb.Append(address);
            return sb.ToString();
        }
    }

    /// <summary>
    /// 确认邮寄模型
    /// </summary>
    public class SureMailingRequestModel : BaseApiModel
    {
        /// <summary>
        /// 小票编号
        /// </summary>
        public string ticketSN { get; set; }
        /// <summary>
        /// 邮寄信息
        /// </summary>
        public IEnumerable<MailingItem> mailingList { get; set; }
    }

    /// <summary>
    /// 取消邮寄
    /// </summary>
    public class CancelMailingRequestModel : BaseApiModel
    {
        /// <summary>
        /// 小票编号
        /// </summary>
        public string ticketSN { get; set; }
        /// <summary>
        /// 邮寄地址编号
        /// </summary>
        public IEnumerable<long> uids { get; set; }
    }

    /// <summary>
    /// 删除邮寄
    /// </summary>
    public class DelMailingRequestModel : BaseApiModel
    {
        /// <summary>
        /// 小票编号
        /// </summary>
        public string ticketSN { get; set; }
        /// <summary>
        /// 邮寄地址编号
        /// </summary>
        public IEnumerable<long> uids { get; set; }
    }

    /// <summary>
    /// 邮寄信息
    /// </summary>
    public class MailingItem
    {
        /// <summary>
        /// 地址编号
        /// </summary>
        public long addressUid { get; set; }
        /// <summary>
        /// 邮寄方式
        /// </summary>
        public ExpressMode expressMode { get; set; }
        /// <summary>
        /// 商品编号
        /// </summary>
        public IEnumerable<OrderItem> productItems { get; set; }
        /// <summary>
        /// 订单商品
        /// </summary>
        public class OrderItem
        {
            /// <summary>
            /// 商品编号
            /// </summary>
            public long productUid { get; set; }
            /// <summary>
            /// 订单ticket item编号
            /// </summary>
            public long ticketItemUid { get; set; }
            /// <summary>
            /// 数量
            /// </summary>
            public decimal quantity { get; set; }

            /// <summary>
            /// 销售价格
            /// </summary>
            public decimal sellprice { get; set; }

            /// <summary>
            /// 商品属性
            /// </summary>
            public IEnumerable<ProductAttributeItem> productAttributes { get; set; }
        }
        /// <summary>
        /// 商品属性
        /// </summary>
        public class ProductAttributeItem
        {
            /// <summary>
            /// 商品属性Uid
            /// </summary>
            public long productAttributeUid { get; set; }
            /// <summary>
            /// 商品属性包
            /// </summary>
            public long packageUid { get; set; }
            /// <summary>
            /// 数量
            /// </summary>
            public decimal quantity { get; set; }
            /// <summary>
            /// 销售价格
            /// </summary>
            public decimal sellprice { get; set; }
            /// <summary>
            /// 子总计
            /// </summary>
            public decimal subtotal { get; set; }
        }
    }
}
