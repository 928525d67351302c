using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PosTouch._Common.Printer.PrintDataReader.KitchenTicket
{
    /// <summary>
    /// 配送打印模型
    /// </summary>
    [Serializable]
    public class ShipTicketPrintModel
    {
        /// <summary>
        /// 日序号
        /// </summary>
        private string DaySeq { get; set; }
        /// <summary>
        /// 收银员编号
        /// </summary>
        private string CashierName { get; set; }
        /// <summary>
        /// 导购编号
        /// </summary>
        private string GuiderName { get; set; }
        /// <summary>
        /// 订单号
        /// </summary>
        private string SN { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        private string CustomerName { get; set; }

        /// <summary>
        /// 来源
        /// </summary>
        private string OrderSource { get; set; }
        /// <summary>
        /// 来源编号
        /// </summary>
        private string OrderSourceSn { get; set; }


        /// <summary>
        /// 配送时间
        /// </summary>
        private string DeliveryTime { get; set; }

        /// <summary>
        /// 预计送达时间
        /// </summary>
        private string ReservationTime { get; set; }

        /// <summary>
        /// 打印时间
        /// </summary>
        private string PrintTime { get; set; }

        /// <summary>
        /// 总数
        /// </summary> 
        private double TotalQuantity { get; set; }

        /// <summary>
        /// 配送费
        /// </summary>
        public decimal ShippingFee { get; set; }
        /// <summary>
        /// 包装费
        /// </summary>
        public decimal PackageFee { get; set; }
        /// <summary>
        /// 额外收费
        /// </summary>
        public List<ProductOrderExtraFee> ExtraFee { get; set; }
        /// <summary>
        /// 付款方式
        /// </summary>
        private string PayMethod { get; set; }
        /// <summary>
        /// 客户电话
        /// </summary>
        public string CustomerTel { get; set; }
        /// <summary>
        /// 客户地址
        /// </summary>
        public string CustomerAddress { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 积分转换金额
        /// </summary>
        public decimal PointToMoney { get; set; }

        /// <summary>
        /// 使用积分
        /// </summary>
        public decimal UsedPoint { get; set; }

        /// <summary>
        /// 配送方式 0顾客自取 1送货上门
        /// </summary>
        public int DeliverType { get; set; }

        /// <summary>
        /// 菜品属性/套餐相关信息
        /// </summary> 
        public List<SocketOrderItem> SocketOrderItems { get; set; }

    }

    /// <summary>
    /// Has no members here.
    /// </summary>
    public class ShipticketPrintItemModel
    {
    }

}
