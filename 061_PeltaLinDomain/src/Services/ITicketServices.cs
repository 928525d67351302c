using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Tickets;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Ticket validation, submission, refunds and queries.
    /// </summary>
    public partial interface ITicketServices : IBaseServices
    {
        /// <summary>
        /// 通过服务器检查订单是否可以冲正
        /// </summary>
        /// <param name="ticket"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool ReverseValidateTicket(Ticket ticket, out string msg);
        /// <summary>
        /// 通过服务器检查订单是否可以部分退款
        /// </summary>
        /// <param name="ticketUid"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool PartRefundValidateTicket(long ticketUid, out string msg);
        /// <summary>
        /// 通过服务器检查订单是否可以退款
        /// </summary>
        /// <param name="ticketUid"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool RefundValidateTicket(long ticketUid, out string msg);

        /// <summary>
        /// Converts tickets into a submit request. Point use is passed through.
        /// </summary>
        TicketAddRequestModel ConvertTicketsToRequest(List<Ticket> tickets, bool isUsingCustomerPoint);
        /// <summary>
        /// Reverse conversion. The items and payments are returned separately.
        /// </summary>
        Ticket ConvertRequestToTicket(TicketAddRequestModel.Ticket ticketModel, out List<TicketItem> ticketItems, out List<TicketPayment> ticketPayments);
        /// <summary>
        /// 订单提交 新方法
        /// </summary>
        /// <param name="tickets"></param>
        /// <param name="needUploadTicket"></param>
        /// <param name="msg"></param>
        /// <param name="isUsingCustomerPoint"></param>
        /// <returns></returns>
        bool SubmitTicket_new(List<Ticket> tickets, bool needUploadTicket, out string msg, bool isUsingCustomerPoint = false);
        /// <summary>
        /// 订单提交 新方法
        /// </summary>
        /// <param name="tickets"></param>
        /// <param name="msg"></param>
        /// <param name="isUsingCustomerPoint"></param>
        /// <returns></returns>
        bool SubmitTicket_new(List<Ticket> tickets, out string msg, bool isUsingCustomerPoint = false);
        /// <summary>
        /// 异常订单提交
        /// </summary>
        /// <param name="ticket"></param>
        /// <param name="ticketPayments"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool SubmitAbnormalTicket(Ticket ticket, IEnumerable<TicketPayment> ticketPayments, out string msg);
        /// <summary>
        /// 查询需要提醒的订单的简要信息
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="days"></param>
        /// <param name="pageNum"></param>
        /// <param name="pageSize"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        IEnumerable<NeedRemindTicketSimpleInfo> QueryNeedRemindTickets(DateTime startDate, int days, int pageNum, int pageSize, out int count);

        /// <summary>
        /// Order number is empty by default.
        /// </summary>
        string GetLineUp(string markNo, TicketType ticketType, string orderSource, string orderNo = "");

        /// <summary>
        /// Same lookup, taking a socket order.
        /// </summary>
        string GetLineUp(SocketOrder socketOrder);
        /// <summary>
        /// 执行退款退单
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        bool DoRefund(TicketRefundServiceMode mode,TicketRefundServiceRequestModel data, Action<ProgressStep> callBack);

        /// <summary>
        /// mode是全单的情况下
        /// ticket的便利条件里有部分退款的要强制要求输入取票码（静默情况下）
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="data"></param>
        /// <param name="callBack"></param>
        /// <returns></returns>
        bool PrecheckRefund(TicketRefundServiceMode mode, TicketRefundServiceRequestModel data, Action<ProgressStep> callBack);

        /// <summary>
        /// Searches within range, which is 100 by default.
        /// </summary>
        int GetTicketOrderIndex(string ticketSn, string weborderNo, int range = 100);

        /// <summary>
        /// 获取订单优惠券凭证标识信息
        /// </summary>
        /// <param name="usedCoupons"></param>
        /// <returns></returns>
        string GetConsumePromotionCoupon(List<PromotionCoupon> usedCoupons);

        /// <summary>
        /// 获取未使用的优惠券信息
        /// </summary>
        /// <returns></returns>
        string GetUnUsedCouponInfo(List<CouponDto> allCoupons, List<PromotionCoupon> usedCoupons);

        /// <summary>
        /// 查询订单分页数据
        /// </summary>
        /// <returns></returns>
        IEnumerable<TicketPageModel> QueryTicketPages(QueryTicketPagesRequestModel requestModel, out PostBackParameter postBackParameter);

        /// <summary>
        /// Flags the discount type of an item.
        /// </summary>
        string GetDiscountTypeFlag(TicketItem item);

        /// <summary>
        /// Queries the invoice amount for a ticket sn.
        /// </summary>
        bool QueryInoviceAmount(string sn, out decimal inoviceAmount, out string msg);

        /// <summary>
        /// Generates the table number from a ticket sn.
        /// </summary>
        bool GenerateOrderTableNumber(string ticketSn, out string brandNumber, out string msg);

        /// <summary>
        /// Same as above, but keyed by order number and source.
        /// </summary>
        bool GenerateOrderTableNumber(string orderNo, string orderSource,
            out string brandNumber, out string msg);

        /// <summary>
        /// 订单信息编辑
        /// </summary>
        /// <param name="ticket"></param>
        /// <param name="updateTicketPayments"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool UpdateTicketInfo(Ticket ticket, List<UpdateTicketPayment> updateTicketPayments, out string msg);

        /// <summary>
        /// 查询是否可以使用线上打印
        /// </summary>
        /// <param name="openid"></param>
        /// <param name="customerUid"></param>
        /// <param name="sn"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool QueryServerPrint(string openid, long customerUid, string sn, out string msg);
    }
}
