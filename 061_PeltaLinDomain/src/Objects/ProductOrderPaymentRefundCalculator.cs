/*
 * Works out how much of each original payment remains after refunds and whether the recorded
 * refunds can each be assigned to a payment. A refund record matches a payment by its bound
 * payment-line id when it has one. When it has no bound id, it matches by pay method code, but
 * only if the order has exactly one payment with that code. CalculateNetAmount subtracts the
 * matched refund amounts and floors the result at zero. CanApplyRefunds requires every positive
 * refund to match exactly one payment without taking that payment's total past its amount. Two
 * resolvers choose the print amounts depending on whether any refund exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 退款使用的支付行合计计算器。
    /// </summary>
    public static class ProductOrderPaymentRefundCalculator
    {
        /// <summary>
        /// 计算单条支付行可用合计金额。
        /// </summary>
        /// <param name="payment">原始支付行。</param>
        /// <param name="refundPayments">已退款支付记录。</param>
        /// <returns>扣除已退款后的支付行合计金额，不小于 0。</returns>
        public static decimal CalculateNetAmount(SocketOrderPayinfos payment, IEnumerable<IProductOrderRefundPayment> refundPayments)
        {
            // Passes null for the full payment list, so only id-bound refunds can match. Refunds
            // without a bound id never reduce the amount here.
            return CalculateNetAmount(payment, null, refundPayments);
        }

        /// <summary>
        /// 计算单条支付行可用合计金额。
        /// </summary>
        /// <param name="payment">原始支付行。</param>
        /// <param name="allPayments">订单全部支付行；未提供时只能匹配明确绑定支付行的退款记录。</param>
        /// <param name="refundPayments">已退款支付记录。</param>
        /// <returns>扣除已退款后的支付行合计金额，不小于 0。</returns>
        public static decimal CalculateNetAmount(SocketOrderPayinfos payment, IEnumerable<SocketOrderPayinfos> allPayments, IEnumerable<IProductOrderRefundPayment> refundPayments)
        {
            if (payment == null)
            {
                return 0m;
            }

            if (refundPayments == null)
            {
                // With no refund list, payAmount is returned as it is, without the zero floor.
                return payment.payAmount;
            }

            // Only refunds with a positive amount are counted. Zero or negative amounts are
            // ignored.
            decimal refunded = refundPayments
                .Where(o => o != null && o.refundAmount > 0m && IsMatchedPayment(payment, allPayments, o))
                .Sum(o => o.refundAmount);
            decimal net = payment.payAmount - refunded;
            // For example, a payment of 50 with matched refunds of 30 and 30 gives -10, which is
            // floored to 0.
            return net < 0m ? 0m : net;
        }

        /// <summary>
        /// 验证退款记录能否全部匹配到明确的支付行。
        /// </summary>
        /// <param name="allPayments">订单全部支付行。</param>
        /// <param name="refundPayments">已退款支付记录。</param>
        /// <returns>全部退款记录均有有效归属时返回 true。</returns>
        public static bool CanApplyRefunds(IEnumerable<SocketOrderPayinfos> allPayments, IEnumerable<IProductOrderRefundPayment> refundPayments)
        {
            if (refundPayments == null)
            {
                return true;
            }

            // Null payments are dropped. With no payments at all, any positive refund fails to
            // match and the result is false. With no positive refunds, the result is still true.
            List<SocketOrderPayinfos> payments = allPayments == null
                ? new List<SocketOrderPayinfos>()
                : allPayments.Where(o => o != null).ToList();
            Dictionary<SocketOrderPayinfos, decimal> refundedByPayment = new Dictionary<SocketOrderPayinfos, decimal>();
            foreach (IProductOrderRefundPayment refundPayment in refundPayments.Where(o => o != null && o.refundAmount > 0m))
            {
                List<SocketOrderPayinfos> matchedPayments = payments
                    .Where(o => IsMatchedPayment(o, payments, refundPayment))
                    .ToList();
                // Returns false when no payment matches or when more than one does, because the
                // refund cannot be placed on a single payment.
                if (matchedPayments.Count != 1)
                {
                    return false;
                }

                SocketOrderPayinfos matchedPayment = matchedPayments[0];
                decimal alreadyRefunded;
                refundedByPayment.TryGetValue(matchedPayment, out alreadyRefunded);
                alreadyRefunded += refundPayment.refundAmount;
                // Refunds add up per payment. For example, on a payment of 100, refunds of 60 and
                // then 50 reach 110 and return false.
                if (alreadyRefunded > matchedPayment.payAmount)
                {
                    return false;
                }

                refundedByPayment[matchedPayment] = alreadyRefunded;
            }

            return true;
        }

        /// <summary>
        /// 计算单个支付方式打印时使用的金额。
        /// </summary>
        /// <param name="netPaymentAmount">退款后的支付行合计。</param>
        /// <param name="ticketTotalAmount">小票应收总额。</param>
        /// <param name="refundAmount">已退款金额。</param>
        /// <returns>存在退款时返回退款后的支付行合计，其余场景返回小票总额。</returns>
        public static decimal ResolveSinglePaymentAmount(decimal netPaymentAmount, decimal ticketTotalAmount, decimal refundAmount)
        {
            // For example, with net 30 and total 100, a refund of 0 prints 100 and a refund of 20
            // prints 30.
            return refundAmount > 0m ? netPaymentAmount : ticketTotalAmount;
        }

        /// <summary>
        /// 计算打印时使用的积分金额。
        /// </summary>
        /// <param name="originalRewardPoint">原订单提供的积分金额。</param>
        /// <param name="refundAmount">已退款金额。</param>
        /// <returns>存在退款时返回 null，否则返回原积分金额。</returns>
        public static decimal? ResolveRewardPoint(decimal? originalRewardPoint, decimal refundAmount)
        {
            if (refundAmount > 0m)
            {
                // Any refund hides the reward point amount by returning null.
                return null;
            }

            return originalRewardPoint;
        }

        /// <summary>
        /// 判断退款记录是否明确属于当前支付行。
        /// </summary>
        /// <param name="payment">当前支付行。</param>
        /// <param name="allPayments">订单全部支付行。</param>
        /// <param name="refundPayment">退款记录。</param>
        /// <returns>存在交易绑定时只匹配同一支付行；旧数据在同一支付方式只有一条时使用支付方式兜底。</returns>
        private static bool IsMatchedPayment(SocketOrderPayinfos payment, IEnumerable<SocketOrderPayinfos> allPayments, IProductOrderRefundPayment refundPayment)
        {
            long productOrderPayInfoId = GetProductOrderPayInfoId(refundPayment);
            // When both ids are positive, only an exact id match counts and the pay method code is
            // ignored.
            if (payment.id > 0L && productOrderPayInfoId > 0L)
            {
                return payment.id == productOrderPayInfoId;
            }

            // A refund bound to an id cannot match a payment without an id. A refund with no bound
            // id cannot match without the full payment list.
            if (productOrderPayInfoId > 0L || allPayments == null)
            {
                return false;
            }

            // For example, if the order has two payments with the same method code, a refund with
            // no bound id matches neither, and CanApplyRefunds then returns false.
            return allPayments.Count(o => o != null && o.payMethodCode == refundPayment.payMethodCode) == 1
                && payment.payMethodCode == refundPayment.payMethodCode;
        }

        /// <summary>
        /// 读取退款记录绑定的原始支付行 ID。
        /// </summary>
        /// <param name="refundPayment">退款记录接口。</param>
        /// <returns>未知退款记录类型或未绑定交易时返回 0。</returns>
        private static long GetProductOrderPayInfoId(IProductOrderRefundPayment refundPayment)
        {
            ProductOrderPayInfoRefundLog payInfoRefund = refundPayment as ProductOrderPayInfoRefundLog;
            if (payInfoRefund != null)
            {
                return payInfoRefund.productOrderPayInfoId;
            }

            productOrderPayInfoWeightRefundLog weightPayInfoRefund = refundPayment as productOrderPayInfoWeightRefundLog;
            if (weightPayInfoRefund != null)
            {
                return weightPayInfoRefund.productOrderPayInfoId;
            }

            // Any other refund record type is treated as having no bound id and falls back to
            // matching by pay method code.
            return 0L;
        }
    }
}
