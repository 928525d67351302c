/*
 * Holds voucher details in lower-case fields and maps them into a cash coupon pay item for a
 * ticket add request.
 */
namespace PeltaLin.Domain.Objects
{
    public class VoucherInfo
    {
        /// <summary>
        /// 优惠券面值
        /// </summary>
        public decimal amount { get; set; }

        /// <summary>
        /// 优惠券号码
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 优惠券名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 优惠券备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 优惠券模板号
        /// </summary>
        public string templateId { get; set; }

        /// <summary>
        /// 优惠券类型
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 优惠券使用金额
        /// </summary>
        public decimal cashCouponUseAmount { get; set; }

        /// <summary>
        /// 优惠券未使用金额
        /// </summary>
        public decimal cashCouponUnUseAmount { get; set; }

        /// <summary>
        /// 优惠券组名称
        /// </summary>
        public string cashCouponGroupName { get; set; }

        /// <summary>
        /// 优惠券出售价
        /// </summary>
        public decimal cashCouponCodeSellPrice { get; set; }

        /// <summary>
        /// Copies amount as cashCouponAmount, along with name, group name, used and unused amounts
        /// and sell price. cashCouponCode is set to an empty string rather than the id, and id,
        /// remark, templateId and type are not carried over. A new item is built on every call.
        /// </summary>
        public TicketAddRequestModel.TicketCashCouponPayItem GetTicketCashCouponPayItem()
        {
            return new TicketAddRequestModel.TicketCashCouponPayItem
            {
                cashCouponAmount = this.amount,
                cashCouponCode = string.Empty,
                cashCouponGroupName = this.cashCouponGroupName,
                cashCouponName = this.name,
                cashCouponUnUseAmount = this.cashCouponUnUseAmount,
                cashCouponUseAmount = this.cashCouponUseAmount,
                cashCouponCodeSellPrice = this.cashCouponCodeSellPrice
            };
        }
    }
}
