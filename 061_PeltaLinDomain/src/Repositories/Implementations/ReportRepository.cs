/*
 * Reads one cashier's activity for a time window from the local SQLite database and turns it into
 * report rows: payment lines, order lines and promotion-discount lines. It also stores and reads
 * cashier hand-over reports. Each method opens its own connection from DBConnectionFactory and
 * runs fixed SQL bound to @start, @end and @cashierUId, where BETWEEN includes both ends. It maps
 * the returned DataTable rows to domain objects through each type's Create factory. Every method
 * catches any exception, logs it asynchronously and returns what it has (a partial list, an empty
 * array, null or false) instead of throwing.
 */
namespace PeltaLin.Domain.Repositories.Implementations
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SQLite;   
    using System.Linq;

    using PeltaLin.Domain.Objects;
    using PeltaLin.Infrastructure.Data.Log;
    using PeltaLin.Infrastructure.Extensions;

    /// <summary>
    /// Holds no fields, so calls share no state and may run in any order; every method gets a fresh
    /// connection and disposes it before it returns.
    /// </summary>
    public class ReportRepository : IReportRepository
    {

        /// <summary>
        /// Builds one flat list of payment lines from ten queries, one per business source, plus
        /// the charge orders read through ChargeOrderRepository. OrderType and OrderState come back
        /// as numeric columns that ReportOrderPaymentHistoryItem.Create maps together with the
        /// payments switch list. The list order is the AddRange order below, followed by the
        /// charge-order payments.
        /// </summary>
        public IEnumerable<ReportOrderPaymentHistoryItem> GetPaymentHistory(DateTime start, DateTime end, long cashierUId, IEnumerable<PayMethodSwitch> payments)
        {
            List<ReportOrderPaymentHistoryItem> list = new List<ReportOrderPaymentHistoryItem>();
            // Joins each ticket to its payment rows; the "is not null" test turns the left join
            // into an inner join. The reversed flag decides the branch: unreversed tickets are
            // dated by t.datetime, and reversed ones are dated by reversedDate and get state 6 or
            // 1 instead of 2 or 0. OrderType example: AppointmentUid = 0 and webOrderNO = 'W1'
            // gives 12. DutyState is 1 only for the fixed payMethod literal on a ticket whose
            // appointment was also created inside the window.
            string strSql = @"select 
(CASE WHEN  t.AppointmentUid is not null and t.AppointmentUid != '' and t.AppointmentUid!=0  Then 13
when t.webOrderNO is not null and t.webOrderNO != '' then 12
else 11 end) as OrderType,

(case when (t.refund = 1 or t.refund = 3) then 2
else 0 end
) as OrderState,

t.uId OrderSourceUid,tp.payMethod PayMethod, tp.paymethodcode PayMethodCode, tp.Amount PayAmount, tp.paymentDiscountAmount PaymentDiscountAmount, tp.AdditionalRateDiscountAmount AdditionalRateDiscountAmount,

(case when tp.payMethod='预定金' and t.AppointmentUid in (select a.uid from appointment a where a.createdDatetime between @start and @end)
then 1 else 0 end
) as DutyState

 from ticket t
left join ticketpayment tp on t.uId = tp.ticketUId
where tp.ticketUId is not null and ifnull(t.iscomplete, 1)!=0 and t.isWebApiFrom is null and t.reversed = 0 and t.cashierId = @cashierUId and t.datetime  between @start and @end

union all 
select 
(CASE WHEN  t.AppointmentUid is not null and t.AppointmentUid != '' and t.AppointmentUid!=0  Then 13
when t.webOrderNO is not null and t.webOrderNO != '' then 12
else 11 end) as OrderType,

(case when (t.refund = 1 or t.refund = 3) then 6
else 1 end
) OrderState,

t.uId OrderSourceUid,tp.payMethod PayMethod, tp.paymethodcode PayMethodCode, tp.Amount PayAmount, tp.paymentDiscountAmount PaymentDiscountAmount, tp.AdditionalRateDiscountAmount AdditionalRateDiscountAmount,
0 DutyState
 from ticket t
left join ticketpayment tp on t.uId = tp.ticketUId
where tp.ticketUId is not null and ifnull(t.iscomplete, 1)!=0 and (t.refund between 0 and 3) and t.isWebApiFrom is null and t.reversed = 1 and t.cashierId = @cashierUId and t.reversedDate  between @start and @end";


            // The CASE takes the first branch that matches, so the order of the WHEN lines
            // matters. rechargeType 2 with refund = 1 gives 30 before the plain 24 can match.
            // rechargeType 0 with refund = 1 and money -50 gives 27, not 25. rechargeType 3 rows
            // have PayMethodCode forced to 999999 whatever code is stored.
            string strSql1 = @"select 21 OrderType,
(case when r.rechargeType=4 then 73 
when r.rechargeType=3 then 23 
when r.rechargeType=2 and r.refund = 1 then 30
when r.rechargeType=2 then 24 
when r.rechargeType=1 then 22
when r.rechargeType=103 and ifnull( r.refund, 0)!=1 then 28 
when r.rechargeType=103 and r.refund = 1 then 29 
when r.refund=1 then 27
when r.rechargeType=0 and r.money <0 then 25
else 0 end) as OrderState, r.id OrderSourceUid,r.payMethod PayMethod, (case when r.rechargeType=3 then 999999 else  r.payMethodCode end) PayMethodCode, r.money PayAmount,0 PaymentDiscountAmount 
from recharge r 
where r.cashierUId = @cashierUId and r.state=1 and r.createtime  between @start and @end";


            // Collapses each purchase batch into one row whose PayAmount is the batch sum. The
            // other selected columns come from a row that SQLite picks inside each group.
            string strSql2 = @"select 31 OrderType,(case when r.reversed=1 then 32 else 0 end) as OrderState,r.giftpackageuid OrderSourceUid,r.payMethod PayMethod,r.payMethodCode PayMethodCode,sum(r.payAmount) PayAmount,0  PaymentDiscountAmount 
FROM giftPackageSale r
where r.cashierUId = @cashierUId and r.buydate  between @start and @end  
group by r.buyBatchUid ";

            // The first branch takes appointments created in the window by this cashier, with
            // payment type 1 (or null) or 2, and gives type 2 state 26. It drops an appointment
            // only when a completed, non-web ticket for it is dated outside the window. The second
            // branch adds every appointment payment this cashier updated in the window, with the
            // state stored on the payment row.
            string strSql3 = @"select 
51 as OrderType,
(case when ap.appointmentType=2 then 26 else 0 end) as OrderState,
a.uid OrderSourceUid,ap.PayMethodCode PayMethodCode,'' PayMethod,ap.amount PayAmount,0 PaymentDiscountAmount  from appointment a, 
appointmentPayment ap where a.uid not in (select AppointmentUid from ticket t where t.AppointmentUid is not null and ifnull(t.iscomplete, 1)!=0 and t.isWebApiFrom is null  
and (t.datetime < @start or t.datetime> @end)) 
and a.cashierUId = @cashierUId and a.createdDateTime  between @start and @end and a.uid = ap.AppointmentUid 
and ( ifnull(ap.appointmentType,1)=1 or ap.appointmentType=2)

union all

select 
51 as OrderType,
ap.orderState as OrderState,
ap.appointmentUid OrderSourceUid,ap.PayMethodCode PayMethodCode,'' PayMethod,ap.amount PayAmount,0 PaymentDiscountAmount  from appointmentPayment ap
where cashierUId = @cashierUId and updateTime  between @start and @end";

            // Sales are dated by buyDate with state 0. Refunds are dated by refundDatetime with
            // state 2, use the refund price as the amount and carry a null PayMethod.
            string strSql4 = @"select 61 OrderType,0 OrderState, c.uid OrderSourceUid, c.PayMethodCode,c.PayMethod, c.PayAmount PayAmount,0 PaymentDiscountAmount from  customerPassProductSale c where c.cashierUId = @cashierUId and c.buyDate  between @start and @end
union all select 61 OrderType,2 OrderState, cr.uid OrderSourceUid, cr.PayMethodCode,null PayMethod, cr.price PayAmount,0 PaymentDiscountAmount from customerPassProductRefund cr where cr.cashierUId = @cashierUId and cr.refundDatetime  between @start and @end";

            // An amount below zero gives state 5; zero and positive amounts give 4.
            string strSql5 = @"select 65 OrderType,(case when r.amount<0 then 5 else 4 end) as  OrderState,r.id OrderSourceUid,r.PayMethodCode,null PayMethod, r.amount PayAmount,0 PaymentDiscountAmount 
from  IncomeExpensesrecord r
where r.cashieruid=@cashierUId and r.datetime  between @start and @end";

            // On activation rows, payMethodRealCode fills the PayMethodCode column and the table's
            // PayMethodCode column fills PayMethod. Refunds follow the same state-2 pattern as the
            // other product refunds.
            string strSql6 = @"select 62 OrderType,0 OrderState,a.uid OrderSourceUid,a.payMethodRealCode PayMethodCode,a.PayMethodCode PayMethod,a.payAmount  PayAmount, 0  PaymentDiscountAmount    from ActivatePrepaidCard a where a.cashieruid=@cashierUId and a.createTime  between @start and @end
union all select 62 OrderType,2 OrderState,r.uid OrderSourceUid,r.payMethodCode PayMethodCode,r.PayMethod PayMethod,r.refundAmount PayAmount, 0  PaymentDiscountAmount from prepaidCardRefund r where r.cashierUId = @cashierUId and r.refundDateTime  between @start and @end";


            // Selects no PaymentDiscountAmount column and adds CreateTime and CashierUid. Its
            // payMethod column is read as PayMethodCode, and a negative payAmount gives state 72.
            string strSql7 = @"select 71 OrderType,(case when h.payAmount <0 then 72 else 0 end ) OrderState,h.createTime CreateTime,h.cashierUid CashierUid,h.payAmount PayAmount,h.payMethod PayMethodCode, h.uId OrderSourceUid from CustomerPayUpgrade h where h.cashierUid = @cashierUId and h.createTime  between @start and @end";

            string strSql8 = @"select 81 OrderType,0 OrderState, c.uid OrderSourceUid, c.payMethodCode,c.payMethod,c.PayAmount PayAmount,0 PaymentDiscountAmount from  customerPrivilegeCardSale c where c.cashierUId = @cashierUId and c.buyDate  between @start and @end
union all select 81 OrderType,2 OrderState, cr.uid OrderSourceUid, cr.payMethodCode,null PayMethod, cr.refundAmount PayAmount,0 PaymentDiscountAmount from customerPrivilegeCardRefund cr where cr.cashierUId = @cashierUId and cr.refundDatetime  between @start and @end";

            // The first branch sums every coupon sale per buyOrderNo with state 0. The second
            // branch sums only state-2 rows per buyOrderNo and keeps that state, so an order with
            // state-2 rows yields a row in both branches. OrderSourceUid is fixed at 0.
            string strSql9 = @"SELECT 83 OrderType,0 OrderState,0 OrderSourceUid,payMethod PayMethod,payMethodCode PayMethodCode,sum(payAmount) PayAmount,0  PaymentDiscountAmount 
                                    FROM couponSale where cashierUId = @cashierUId and buydate  between @start and @end  group by buyOrderNo
union all 
SELECT 83 OrderType,state OrderState,0 OrderSourceUid,payMethod PayMethod,payMethodCode PayMethodCode,sum(payAmount) PayAmount,0  PaymentDiscountAmount 
                                    FROM couponSale where state=2 and cashierUId = @cashierUId and buydate  between @start and @end   group by buyOrderNo ";


            try
            {
                DataTable dtSource;
                // All ten queries share one connection. Each result is a DataTable held in memory,
                // and the rows are mapped after the queries have run.
                using (DBThreadConnection con = DBConnectionFactory.Create())
                {
                    dtSource = con.GetDataTable(strSql,
                        new SQLiteParameter("@start", start),
                        new SQLiteParameter("@end", end),
                        new SQLiteParameter("@cashierUId", cashierUId));
                    DataTable dtSource1 = con.GetDataTable(strSql1,
    new SQLiteParameter("@start", start),
    new SQLiteParameter("@end", end),
    new SQLiteParameter("@cashierUId", cashierUId));
                    DataTable dtGiftPackageSourceData = con.GetDataTable(strSql2,
                        new SQLiteParameter("@start", start),
                        new SQLiteParameter("@end", end),
                        new SQLiteParameter("@cashierUId", cashierUId));
                    DataTable dtAppointnmentData = con.GetDataTable(strSql3,
                        new SQLiteParameter("@start", start),
                        new SQLiteParameter("@end", end),
                        new SQLiteParameter("@cashierUId", cashierUId));
                    DataTable dtPassProductSale = con.GetDataTable(strSql4
                        , new SQLiteParameter("@start", start)
                        ,new SQLiteParameter("@end", end)
                        , new SQLiteParameter("@cashierUId", cashierUId));
                    DataTable dtIERecordSale = con.GetDataTable(strSql5
                        , new SQLiteParameter("@start", start)
                        ,new SQLiteParameter("@end", end)
                        , new SQLiteParameter("@cashierUId", cashierUId));
                    DataTable dtPrepaidCardSourceData = con.GetDataTable(strSql6
                        , new SQLiteParameter("@start", start)
                        ,new SQLiteParameter("@end", end)
                        , new SQLiteParameter("@cashierUId", cashierUId));
                    DataTable dtPaymentUpgradeData = con.GetDataTable(strSql7
                        , new SQLiteParameter("@start", start)
                        ,new SQLiteParameter("@end", end)
                        , new SQLiteParameter("@cashierUId", cashierUId));
                    DataTable dtPrivilegeCardData = con.GetDataTable(strSql8
                        , new SQLiteParameter("@start", start)
                        ,new SQLiteParameter("@end", end)
                        , new SQLiteParameter("@cashierUId", cashierUId));
                    DataTable dtCouonSaleData = con.GetDataTable(strSql9
                        , new SQLiteParameter("@start", start)
                        , new SQLiteParameter("@end", end)
                        , new SQLiteParameter("@cashierUId", cashierUId));
                    // Every source goes through the same factory with the caller's payments list,
                    // so all OrderType and OrderState numbers above end up in one item type.
                    list.AddRange(dtSource.ToObjects((DataRow row) => ReportOrderPaymentHistoryItem.Create(row, payments)));
                    list.AddRange(dtSource1.ToObjects((DataRow row) => ReportOrderPaymentHistoryItem.Create(row, payments)));
                    list.AddRange(dtGiftPackageSourceData.ToObjects((DataRow row) => ReportOrderPaymentHistoryItem.Create(row, payments)));
                    list.AddRange(dtAppointnmentData.ToObjects((DataRow row) => ReportOrderPaymentHistoryItem.Create(row, payments)));
                    list.AddRange(dtPassProductSale.ToObjects((DataRow row) => ReportOrderPaymentHistoryItem.Create(row, payments)));
                    list.AddRange(dtIERecordSale.ToObjects((DataRow row) => ReportOrderPaymentHistoryItem.Create(row, payments)));
                    list.AddRange(dtPrepaidCardSourceData.ToObjects((DataRow row) => ReportOrderPaymentHistoryItem.Create(row, payments)));
                    list.AddRange(dtPaymentUpgradeData.ToObjects((DataRow row) => ReportOrderPaymentHistoryItem.Create(row, payments)));
                    list.AddRange(dtPrivilegeCardData.ToObjects((DataRow row) => ReportOrderPaymentHistoryItem.Create(row, payments)));
                    list.AddRange(dtCouonSaleData.ToObjects((DataRow row) => ReportOrderPaymentHistoryItem.Create(row, payments)));

                }

                // Charge orders are read after the connection block has closed, through a separate
                // repository with its own data access.
                ChargeOrderRepository ctn = new ChargeOrderRepository();
                IEnumerable<ChargeOrder> chList = ctn.GetChargeOrders(cashierUId, start, end);
                // Orders with a null or empty payment collection add nothing. Each remaining
                // payment becomes one item with the fixed charge-repay type and Normal state.
                if (chList != null && chList.Count() > 0)
                {
                    foreach (var item in chList)
                    {
                        if (item.Paymemts == null || item.Paymemts.Count() == 0)
                        {
                            continue;
                        }
                        foreach (var payment in item.Paymemts)
                        {
                            // Null discount amounts and a null PayMethodCode become 0, so every
                            // item has concrete numbers.
                            list.Add(new ReportOrderPaymentHistoryItem()
                            {
                                OrderType = ReportOrderType.ChargeOrderRepay,
                                OrderState = ReportOrderState.Normal,
                                OrderSourceUid = item.OrderUid,
                                PayAmount = payment.Amount,
                                PaymentDiscountAmount = payment.PaymentDiscountAmount ?? 0,
                                AdditionalRateDiscountAmount = payment.AdditionalRateDiscountAmount ?? 0,
                                PayMethod = payment.PayMethod,
                                PayMethodCode = payment.PayMethodCode ?? 0,
                            });
                        }
                    }
                }

                // Drops every line whose PayMethodCode is -1143. This runs only when nothing above
                // threw; after an exception, the partial list is returned without this filter.
                list = list?.Where(T => T.PayMethodCode != -1143)?.ToList();
            }
            catch (Exception exception)
            {
                // The error is logged without awaiting, and the method goes on to return the list
                // as it stands.
                LoggerFactory.GetLogger().ErrorAsync(exception.ToString());
            }
            return list;
        }

        /// <summary>
        /// Returns one line per order-like record: tickets, recharges, gift packages, pass
        /// products, prepaid cards, appointments, pending or hang orders, upgrades, privilege
        /// cards, charge orders, sent tickets, socket orders and coupons. Tickets, recharges and
        /// hang orders use their own ReportOrder subtypes, and every other source uses
        /// ReportOrder.Create.
        /// </summary>
        public IEnumerable<ReportOrder> GetReportOrderHistory(DateTime start, DateTime end, long cashierUId)
        {
            List<ReportOrder> list = new List<ReportOrder>();

            // Uses the same OrderType and reversed-branch logic as the payment query, but reads
            // header fields (people count, total, number, deposit) instead of payment lines.
            string strSql = @"select (CASE WHEN  t.AppointmentUid is not null and t.AppointmentUid != '' and t.AppointmentUid !=0  Then 13
when t.webOrderNO is not null and t.webOrderNO != '' then 12
else 11 end) as OrderType,

(case when (t.refund = 1 or t.refund = 3) then 2
else 0 end
) as OrderState,

t.isHangOrder IsHangOrder, t.peoples PeopleCount, t.datetime CreateTime, t.cashierId CashierUid, t.totalAmount OrderAmount,t.sn OrderNumber, t.uid OrderSourceUid,t.appointmentDeposit
from Ticket t 
where t.cashierId = @cashierUId and ifnull(t.iscomplete, 1)!=0 and t.isWebApiFrom is null and t.reversed = 0  and t.datetime  between @start and @end
union all 
select 
 (CASE WHEN  t.AppointmentUid is not null and t.AppointmentUid != '' and t.AppointmentUid!=0  Then 13
when t.webOrderNO is not null and t.webOrderNO != '' then 12
else 11 end) as OrderType,

(case when (t.refund = 1 or t.refund = 3) then 6
else 1 end
) as OrderState,

t.isHangOrder IsHangOrder, t.peoples PeopleCount, t.datetime CreateTime, t.cashierId CashierUid, t.totalAmount OrderAmount,t.sn OrderNumber, t.uid OrderSourceUid,t.appointmentDeposit
from Ticket t 
where t.cashierId = @cashierUId and ifnull(t.iscomplete, 1)!=0 and t.isWebApiFrom is null  and (t.refund between 0 and 3) and t.reversed = 1 and t.reversedDate  between @start and @end

";

            // T1 picks the recharges made by this cashier in the window, skipping those whose
            // linked ticket is reversed; a recharge without a ticket is kept because ifnull turns
            // a missing ticket into 0. T2 finds the return ticket linked to each recharge's ticket
            // and adds its totalAmount. For example, money 100 and a linked return total of -20
            // give 80.00. The final GROUP BY keeps one row per recharge id when several return
            // tickets match. This CASE has no rechargeType=4 branch, so such a row gets 27 when
            // refund = 1 and 0 otherwise.
            string strSql1 = @"select 
21 OrderType,T1.OrderState,
T1.CreateTime, T1.CashierUid,ROUND((T1.OrderAmount+ifnull(T2.totalAmount,0)),2) as OrderAmount, T1.GiftAmount,T1.OrderSourceUid
from
(select ''as totalAmount,r.ticketUid,
21 OrderType,
(case when r.rechargeType=3 then 23 
when r.rechargeType=2 and r.refund = 1 then 30
when r.rechargeType=2 then 24 
when r.rechargeType=1 then 22
when r.rechargeType=103 and ifnull( r.refund, 0)!=1 then 28 
when r.rechargeType=103 and r.refund = 1 then 29 
when r.refund=1 then 27
when r.rechargeType=0 and r.money <0 then 25
else 0 end) as OrderState,
r.createtime CreateTime, r.cashieruId CashierUid, r.money OrderAmount, r.giftMoney GiftAmount,r.id OrderSourceUid
from recharge r 
left join ticket t on r.ticketUid=t.uId
where r.cashierUId = @cashierUId and r.state=1 and r.createtime  between @start and @end and ifnull(t.reversed, 0)!=1) as T1
left join
(select t1.totalAmount,t.id from recharge t 
left join ticketSellReturnRelation s on t.ticketUid=s.sellTicketUId
left join ticket t1 on t1.uId=s.ticketUId) as T2
on T1.OrderSourceUid=T2.id
Group by OrderSourceUid";


            // One row per purchase batch, with the summed amount.
            string strSql2 = @"select 31 OrderType,(case when r.reversed=1 then 32 else 0 end) as OrderState,r.buydate CreateTime, r.cashieruId CashierUid,sum(r.payamount) OrderAmount,r.uid OrderSourceUid 
from giftPackageSale r 
where r.cashierUId = @cashierUId and r.buydate  between @start and @end 
group by r.buyBatchUid ";

            string strSql3 = @"select 61 OrderType,0 OrderState,c.buyDate CreateTime,c.cashierUId CashierUid, c.PayAmount OrderAmount, c.uid OrderSourceUid from  customerPassProductSale c where c.cashierUId = @cashierUId and c.buyDate  between @start and @end
union all select 61 OrderType,2 OrderState,cr.refundDatetime CreateTime,cr.cashierUId CashierUid, cr.price OrderAmount, cr.uid OrderSourceUid from customerPassProductRefund cr where cr.cashierUId = @cashierUId and cr.refundDatetime  between @start and @end";

            string strSql4 = @"select 62 OrderType,0 OrderState,a.createTime CreateTime,a.cashierUid CashierUid,a.payamount OrderAmount,a.uid OrderSourceUid  from ActivatePrepaidCard a where a.cashierUId = @cashierUId and a.createTime  between @start and @end
union all select 62 OrderType,2 OrderState, r.refundDateTime CreateTime,r.cashierUid CashierUid,r.refundAmount OrderAmount,r.uid OrderSourceUid from prepaidCardRefund r where r.cashierUId = @cashierUId and r.refundDateTime  between @start and @end";

            // DISTINCT removes the repeats produced by an appointment with several matching
            // payment rows. Appointments are excluded when any completed ticket refers to them,
            // whatever its date. Type 1 (or null) rows use the appointment's prepay amount with
            // state 0, and type 2 rows use the payment amount with state 26.
            string strSql5 = @"select distinct 51 OrderType,0 OrderState,a.createdDateTime CreateTime,a.cashierUId CashierUid,a.prepayAount  OrderAmount ,a.uid OrderSourceUid  from appointment a, appointmentPayment ap where a.uid not in (select AppointmentUid from ticket t where t.AppointmentUid is not null and ifnull(t.iscomplete, 1)!=0) and a.cashierUId = @cashierUId and a.createdDateTime  between @start and @end
and a.uid = ap.AppointmentUid and ifnull(ap.appointmentType,1)=1
union all
select distinct 51 OrderType,26 OrderState,a.createdDateTime CreateTime,a.cashierUId CashierUid,ap.amount  OrderAmount ,a.uid OrderSourceUid from appointment a, appointmentPayment ap where a.uid not in (select AppointmentUid from ticket t where t.AppointmentUid is not null and ifnull(t.iscomplete, 1)!=0) and a.cashierUId = @cashierUId and a.createdDateTime  between @start and @end
and a.uid = ap.AppointmentUid and ap.appointmentType=2";

            // Has no date or cashier filter, so it reports every open hang order and sums
            // totalAmount per MARKnO, skipping type 1.
            string strSql6 = @"select 41 OrderType,0 OrderState,h.datetime,h.peopleqty PeopleCount,h.cashierUid CashierUid,Sum(h.totalAmount) OrderAmount, h.uid OrderSourceUid from hangorder h
where (type IS NULL OR type <> 1) group by MARKnO";

            // In Chinese-food mode the pending-order table replaces the hang-order table: one row
            // per order not in state 4, with no grouping and no date or cashier filter either.
            if (PosClientContext.IsChineseFood)
            {
                strSql6 = @"select 41 OrderType,0 OrderState,createdDateTime as datetime, peopleCount PeopleCount, cashierUid CashierUid, totalAmount OrderAmount, uid OrderSourceUid from pendingOrder where state != 4";
            }

            string strSql61 = @"select 71 OrderType,(case when h.payAmount <0 then 72 else 0 end ) OrderState,h.createTime CreateTime,h.cashierUid CashierUid,h.payAmount OrderAmount, h.uId OrderSourceUid from CustomerPayUpgrade h where h.cashierUid = @cashierUId and h.createTime  between @start and @end";

            string strSql7 = @"select 81 OrderType,0 OrderState,c.buyDate CreateTime,c.cashierUId CashierUid, c.payAmount OrderAmount, c.uid OrderSourceUid from  customerPrivilegeCardSale c where c.cashierUId = @cashierUId and c.buyDate  between @start and @end
union all select 81 OrderType,2 OrderState,cr.refundDatetime CreateTime,cr.cashierUId CashierUid, cr.refundAmount OrderAmount, cr.uid OrderSourceUid from customerPrivilegeCardRefund cr where cr.cashierUId = @cashierUId and cr.refundDatetime  between @start and @end";

            // Only charge orders flagged as sent and not in state -1 count.
            string strSql8 = @"select 82 OrderType, 0 OrderState, createTime CreateTime, cashierUid CashierUid, orderAmount OrderAmount, orderUid OrderSourceUid from chargeOrderHistory where cashierUid = @cashierUId and createTime  between @start and @end and isSent = 1 and state <> -1";


            // Adds sent, completed tickets as a second view of the same table, with the fixed
            // state 99.
            string strSql9 = @"select 11 OrderType, 99 OrderState, datetime CreateTime, cashierId CashierUid, totalAmount OrderAmount, uid OrderSourceUid
from ticket where cashierUid = @cashierUId and datetime between @start and @end and sentState = 1 and ifnull(iscomplete, 1) != 0";

            // socketOrder is filtered only by date and state. CashierUid is filled from the bound
            // parameter, not from a column.
            string strSql10 = @"select 12 OrderType, 99 OrderState, datetime CreateTime, @cashierUId CashierUid, totalAmount OrderAmount, id OrderSourceUid
from socketOrder where datetime between @start and @end AND state != 3 And state != 4";

            string strSql11 = @"SELECT 83 OrderType,0 OrderState,buydate CreateTime,cashierUId CashierUid,sum(payAmount) OrderAmount,uid OrderSourceUid
                                    FROM couponSale where  cashierUId = @cashierUId and buydate  between @start and @end   group by buyOrderNo
union all 
                                    SELECT 83 OrderType,2 OrderState,buydate CreateTime,cashierUId CashierUid,sum(payAmount) OrderAmount,uid OrderSourceUid
                                    FROM couponSale where state=2 and cashierUId = @cashierUId and buydate  between @start and @end   group by buyOrderNo";

            try
            {
                DataTable dtSource;
                DataTable dtSource1;
                DataTable dtGiftPackageSourceData;
                DataTable dtPassProductSale;
                DataTable dtPrepaidCardSourceData;
                DataTable dtAppointnmentData;
                DataTable dtChargeOrderData;
                DataTable dtHangOrderData;
                DataTable dtPaymentUpgradeData;
                DataTable dtPrivilegeCardData;
                DataTable dtCouponSaleData;
                DataTable dtTicket;
                DataTable dtSocketOrder;
                using (DBThreadConnection con = DBConnectionFactory.Create())
                {
                    dtSource = con.GetDataTable(strSql, new SQLiteParameter("@start", start), new SQLiteParameter("@end", end), new SQLiteParameter("@cashierUId", cashierUId));
                    dtSource1 = con.GetDataTable(strSql1, new SQLiteParameter("@start", start), new SQLiteParameter("@end", end), new SQLiteParameter("@cashierUId", cashierUId));
                    dtGiftPackageSourceData = con.GetDataTable(strSql2, new SQLiteParameter("@start", start), new SQLiteParameter("@end", end), new SQLiteParameter("@cashierUId", cashierUId));
                    dtPassProductSale = con.GetDataTable(strSql3, new SQLiteParameter("@start", start), new SQLiteParameter("@end", end), new SQLiteParameter("@cashierUId", cashierUId));
                    dtPrepaidCardSourceData = con.GetDataTable(strSql4, new SQLiteParameter("@start", start), new SQLiteParameter("@end", end), new SQLiteParameter("@cashierUId", cashierUId));
                    dtAppointnmentData = con.GetDataTable(strSql5, new SQLiteParameter("@start", start), new SQLiteParameter("@end", end), new SQLiteParameter("@cashierUId", cashierUId));
                    // Called without parameters because strSql6 has no placeholders in either of
                    // its forms.
                    dtHangOrderData = con.GetDataTable(strSql6);
                    dtPaymentUpgradeData = con.GetDataTable(strSql61, new SQLiteParameter("@start", start), new SQLiteParameter("@end", end), new SQLiteParameter("@cashierUId", cashierUId));
                    dtPrivilegeCardData = con.GetDataTable(strSql7, new SQLiteParameter("@start", start), new SQLiteParameter("@end", end), new SQLiteParameter("@cashierUId", cashierUId));
                    dtChargeOrderData = con.GetDataTable(strSql8, new SQLiteParameter("@start", start), new SQLiteParameter("@end", end), new SQLiteParameter("@cashierUId", cashierUId));
                    dtTicket = con.GetDataTable(strSql9, new SQLiteParameter("@start", start), new SQLiteParameter("@end", end), new SQLiteParameter("@cashierUId", cashierUId));
                    // The socket-order query binds Cashier.Current.UId rather than the
                    // cashierUId argument.
                    dtSocketOrder = con.GetDataTable(strSql10, new SQLiteParameter("@start", start), new SQLiteParameter("@end", end), new SQLiteParameter("@cashierUId", Cashier.Current.UId));
                    dtCouponSaleData = con.GetDataTable(strSql11, new SQLiteParameter("@start", start), new SQLiteParameter("@end", end), new SQLiteParameter("@cashierUId", cashierUId));
                }
                // Mapping runs after the connection is disposed, because the tables already hold
                // all rows. If any query throws, nothing is mapped and the method returns the
                // empty list.
                list.AddRange(dtSource.ToObjects(row => ReportTicket.Create(row)));
                list.AddRange(dtSource1.ToObjects(row => ReportRecharge.Create(row)));
                list.AddRange(dtGiftPackageSourceData.ToObjects(row => ReportOrder.Create(row)));
                list.AddRange(dtPassProductSale.ToObjects(row => ReportOrder.Create(row)));
                list.AddRange(dtPrepaidCardSourceData.ToObjects(row => ReportOrder.Create(row)));
                list.AddRange(dtAppointnmentData.ToObjects(row => ReportOrder.Create(row)));
                list.AddRange(dtHangOrderData.ToObjects(row => ReportHangOrder.Create(row)));
                list.AddRange(dtPaymentUpgradeData.ToObjects(row => ReportOrder.Create(row)));
                list.AddRange(dtPrivilegeCardData.ToObjects(row => ReportOrder.Create(row)));
                list.AddRange(dtChargeOrderData.ToObjects(row => ReportOrder.Create(row)));
                list.AddRange(dtTicket.ToObjects(row => ReportOrder.Create(row)));
                list.AddRange(dtSocketOrder.ToObjects(row => ReportOrder.Create(row)));
                list.AddRange(dtCouponSaleData.ToObjects(row => ReportOrder.Create(row)));
            }
            catch (Exception exception)
            {
                LoggerFactory.GetLogger().ErrorAsync(exception.ToString());
           }
            return list;
        }


        /// <summary>
        /// Lists the discounts applied to ticket items. Create turns each row into zero or more
        /// history entries, based on the item's discountTypes text.
        /// </summary>
        public IEnumerable<TicketItemDiscountHistory> GetPromotionHistory(DateTime start, DateTime end, long cashierUId)
        {
            var list = new List<TicketItemDiscountHistory>();
            // The second join links each sold item to an item for the same product on a return
            // ticket. The WHERE keeps an item only when its ticket has no return relation or no
            // matching returned item was found. Rows with refunded items, reversed tickets, refund
            // = 1 tickets or either stored no-discount form of discountTypes are left out. State
            // example: refund = 3 and reversed = 0 give 2, and refund = 0 gives 0.
            string strSql = @"select  (CASE WHEN  t.AppointmentUid is not null and t.AppointmentUid != '' and t.AppointmentUid!=0  Then 13
when t.webOrderNO is not null and t.webOrderNO != '' then 12
else 11 end) as OrderType,

(case when (t.refund = 1 or t.refund = 3) and t.reversed = 0 then 2
when (t.refund = 0 or t.refund = 2) and t.reversed = 1 then 1
else 0 end
) as OrderState, i.quantity TicketItemQuantity,i.discountTypes,i.uid TicketItemUId , t.uid TicketUId
from ticket t left join ticketitem i ON i.ticketUId = t.uid  
left join  ticketSellReturnRelation trr on t.uid = trr.sellTicketUId 
left JOIN ticketItem i2 ON trr.ticketUId = i2.ticketUId and trr.sellTicketUId = i.ticketUId AND i2.productUId = i.productUId 
WHERE (trr.sellTicketUId is null or i2.isRefund is null) and ifnull(t.iscomplete, 1)!=0  AND i.isRefund = 0 AND t.reversed <> 1 AND t.refund <> 1 AND i.discountTypes <> '[""NONE""]' and i.discountTypes <>'[{""discountType"":""NONE"",""discountRate"":100.0,""discountAmount"":0.0}]'and t.cashierId = @cashierUId and t.isWebApiFrom is null and t.datetime  between @start and @end";

            try
            {
                DataTable dt;
                using (var connection = DBConnectionFactory.Create())
                {
                    dt = connection.GetDataTable(strSql, new SQLiteParameter("@start", start), new SQLiteParameter("@end", end), new SQLiteParameter("@cashierUId", cashierUId));
                }
                // The table is disposed once every row has been converted, because the entries are
                // built eagerly by AddRange.
                using (dt)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        list.AddRange(TicketItemDiscountHistory.Create(row));
                    }
                }
            }
            catch (Exception exception)
            {
                LoggerFactory.GetLogger().ErrorAsync(exception.ToString());
            }
            return list;
        }

        /// <summary>
        /// Returns only reports whose sentState is not 0, newest logout first, with ties ordered by
        /// newest login. Returns an empty array on failure.
        /// </summary>
        public IEnumerable<CashierHandOverReport> GetCashierHandOverReport(long cashierUId)
        {
            try
            {
                string strSql = "SELECT * FROM CashierHandOverReport where CashierUId= @cashierUId AND sentState <> 0 Order By logoutTime Desc,loginTime Desc";
                DataTable dt;
                using (var connection = DBConnectionFactory.Create())
                {
                    dt = connection.GetDataTable(strSql, new SQLiteParameter("@cashierUId", cashierUId));
                }
                return dt.ToObjects(row => CashierHandOverReport.Create(row));
            }
            catch (Exception exception)
            {
                LoggerFactory.GetLogger().ErrorAsync(exception.ToString());
            }
            return new CashierHandOverReport[0];
        }

        /// <summary>
        /// Looks up one report by uid and returns the first mapped row. Returns null when an
        /// exception is caught.
        /// </summary>
        public CashierHandOverReport GetCashierHandOverReportByUid(long cashierHandOverReportUid)
        {
            try
            {
                string strSql = "SELECT * FROM CashierHandOverReport where uid= @uid";
                DataTable dt;
                using (var connection = DBConnectionFactory.Create())
                {
                    dt = connection.GetDataTable(strSql, new SQLiteParameter("@uid", cashierHandOverReportUid));
                }
                return dt.FirstOrDefault(row => CashierHandOverReport.Create(row));
            }
            catch (Exception exception)
            {
                LoggerFactory.GetLogger().ErrorAsync(exception.ToString());
            }
            return null;
        }


        /// <summary>
        /// Inserts all seven columns as given; the caller supplies the uid and sentState. Returns
        /// true when at least one row was written, and false when the insert affects nothing or
        /// throws.
        /// </summary>
        public bool AddCashierHandOverReport(CashierHandOverReport report)
        {
            try
            {

                string insertTable = @"INSERT INTO CashierHandOverReport (
                                      uid,
                                      cashierUId,
                                      loginTime,
                                      logoutTime,
                                      ReportData,
                                      sentState,
                                      number
                                  )
                                  VALUES (
                                      @uid,
                                      @cashierUId,
                                      @loginTime,
                                      @logoutTime,
                                      @ReportData,
                                      @sentState,
                                      @number
                                  );
";

                using (var connection = DBConnectionFactory.Create())
                {
                    return connection.ExecuteNonQuery(insertTable,
                        new SQLiteParameter("@uid", report.Uid),
                        new SQLiteParameter("@cashierUId", report.CashierUId),
                        new SQLiteParameter("@loginTime", report.LoginTime),
                        new SQLiteParameter("@logoutTime", report.LogoutTime),
                        new SQLiteParameter("@ReportData", report.ReportData),
                        new SQLiteParameter("@sentState", report.SentState),
                        new SQLiteParameter("@number", report.Number)) > 0;
                }
            }
            catch (Exception exception)
            {
                LoggerFactory.GetLogger().ErrorAsync(exception.ToString());
            }
            return false;
        }

        /// <summary>
        /// Returns false both when no report has that uid (zero rows updated) and when the update
        /// throws, so callers cannot tell these cases apart.
        /// </summary>
        public bool SetCashierHandOverReportSentState(long uid, int state)
        {
            try
            {
                string strSql = "UPDATE CashierHandOverReport SET sentState = @state WHERE uid = @uid";
                using (var connection = DBConnectionFactory.Create())
                {
                    return connection.ExecuteNonQuery(strSql, new SQLiteParameter("@state", state), new SQLiteParameter("@uid", uid)) > 0;
                }
            }
            catch (Exception exception)
            {
                LoggerFactory.GetLogger().ErrorAsync(exception.ToString());
            }
            return false;
        }
    }
}
