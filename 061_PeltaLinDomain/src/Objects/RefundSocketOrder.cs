/*
 * Print data for a refund ticket of a third-party order: the ticket serial, the order and its
 * refund request list.
 */
using System;
using System.Collections.Generic;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    //退货小票数据结构
    [PrintTempBuilder("PosTouch.Printer.TempBuilder.RefundSocketOrderTempBuilder")]
    public class RefundSocketOrder
    {
        public string RefundTicketSn { get; set; }
        public SocketOrder SocketOrder { get; set; }
        public List<ProductOrderRefundRequest> ProductOrderRefundRequestList { get; set; }
    }
}
