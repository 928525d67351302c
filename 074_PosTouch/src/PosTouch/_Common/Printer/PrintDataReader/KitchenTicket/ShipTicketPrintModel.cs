/*
 * Serializable data for a delivery slip handed to a rider. Order identifiers, staff names, times,
 * quantity and pay method are private properties. Fees, extra fees, customer phone and address,
 * remark, points and order items are public, so only those can be set from other classes.
 */
using System;
using System.Collections.Generic;
using PosTouch.P;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;

namespace PosTouch._Common.Printer.PrintDataReader.KitchenTicket
{
    [Serializable]
    public class ShipTicketPrintModel
    {
        //外卖防丢给骑手的小票。

        private string DaySeq { get; set; }
        private string CashierName { get; set; }
        private string GuiderName { get; set; }
        private string SN { get; set; }
        private string CustomerName { get; set; }
        private string OrderSource { get; set; }
        private string OrderSourceSn { get; set; }
        private string DeliveryTime { get; set; }
        private string ReservationTime { get; set; }
        private string PrintTime { get; set; }
        private double TotalQuantity { get; set; }
        public decimal ShippingFee { get; set; }  //配送费
        public decimal PackageFee { get; set; }  //餐盒费
        public List<ProductOrderExtraFee> ExtraFee { get; set; }  //追加费用
        private string PayMethod { get; set; }
        public string CustomerTel { get; set; }  //会员电话
        public string CustomerAddress { get; set; }  //配送地址
        public string Remark { get; set; }
        public decimal PointToMoney { get; set; }
        public decimal UsedPoint { get; set; }
        public int DeliverType { get; set; }  //1次日达2当日达3立即送
        public List<SocketOrderItem> SocketOrderItems { get; set; }
    }
}
