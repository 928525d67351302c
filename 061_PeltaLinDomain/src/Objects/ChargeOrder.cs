using System;
using PeltaLin.Infrastructure.Extensions;
using System.Data;
using System.Collections.Generic;
using PeltaLin.PluginManage;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 充值社区发现订单信息
    /// </summary>
    public class ChargeOrder
    {
        /// <summary>
        ///忠诚度账户/账号uid 或者租户用户的ID
        /// </summary>
        public long SubjectUid { get; set; }

        /// <summary>
        /// The charge person under the subject, the debt subject's type, and what kind of charge
        /// order this is (pay, refund, recharge, repayment).
        /// </summary>
        public long SubjectPersonUid { get; set; }

        public int Type { get; set; }

        public ChargeOrderType ChargeOrderType { get; set; }

        /// <summary>
        ///  收银员Id
        /// </summary>
        public long CashierUId { get; set; }

        /// <summary>
        ///  托管账户名称/账号名称
        /// </summary>
        public string SubjectName { get; set; }

        /// <summary>
        /// 已申请的余额      
        /// </summary>
        public decimal UsedAmount { get; set; }

        /// <summary>
        /// 订单 uid 只有活动用
        /// </summary>
        public long OrderUid { get; set; }

        /// <summary>
        /// 退款 uid 
        /// </summary>
        public long RefundUid { get; set; }


        /// <summary>
        /// 订单单号
        /// </summary>       
        public string OrderSN { get; set; }

        /// <summary>
        /// 已使用订单金额(折扣+应付金额)
        /// </summary>
		public decimal OrderAmount { get; set; }

        /// <summary>
        /// 订单原价(应付金额)
        /// </summary>
        public decimal OriginalAmount { get; set; }

        /// <summary>
        /// 退款金额
        /// </summary>
        public IEnumerable<RefundTicketInfo> RefundTicketInfoList { get; set; }

        /// <summary>
        /// 消费记录时间
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 支付信息
        /// </summary>
        public IEnumerable<TicketPayment> Paymemts { get; set; }

        /// <summary>
        /// 托管账户余额
        /// </summary>
        public decimal AccountBalance { get; set; }

        /// <summary>
        /// 校验订单，查看是否满足余额燃放的条件
        /// </summary>
        public int State { get; set; } = 0;

        /// <summary>
        /// 配置了忠诚度的id集合
        /// </summary>
        public IEnumerable<long> SubSubjectUids { get; set; }

        /// <summary>
        /// Builds an order from a row; the three list fields are stored as JSON text and parsed
        /// here. The subSubjectUids column is lowercase, unlike the other columns. AccountBalance
        /// is not read, so it keeps its default of zero, and State keeps 0.
        /// </summary>
        public static ChargeOrder CreateChargeOrder(DataRow row)
        {
            return new ChargeOrder
            {
                SubjectUid = row.GetValue<long>("SubjectUid"),
                CashierUId = row.GetValue<long>("CashierUId"),
                SubjectName = row.GetValue<string>("SubjectName"),
                UsedAmount = row.GetValue<decimal>("UsedAmount"),
                OrderUid = row.GetValue<long>("OrderUid"),
                OrderSN = row.GetValue<string>("OrderSN"),
                OrderAmount = row.GetValue<decimal>("OrderAmount"),
                OriginalAmount = row.GetValue<decimal>("OriginalAmount"),
                RefundTicketInfoList = row.GetJsonValue<IEnumerable<RefundTicketInfo>>("RefundTicketInfoList"),
                CreateTime = row.GetValue<DateTime>("CreateTime"),
                Remark = row.GetValue<string>("Remark"),
                Paymemts = row.GetJsonValue<IEnumerable<TicketPayment>>("Paymemts"),
                RefundUid = row.GetValue<long>("RefundUid"),
                SubSubjectUids = row.GetJsonValue<IEnumerable<long>>("subSubjectUids")
            };
        }
    }
}
