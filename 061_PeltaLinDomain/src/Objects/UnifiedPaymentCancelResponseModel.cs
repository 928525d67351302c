/*
 * Result of cancelling a unified payment, with flags for whether the cancel or the payment went
 * through, plus the flat payment fields.
 */
namespace PeltaLin.Domain.Objects
{
    public class UnifiedPaymentCancelResponseModel
    {
        public WaitForUserPayingResponseModel _payResult;
        public bool canceled { get; set; }
        public bool payed { get; set; }
        public bool paid { get; set; }
        /// <summary>
        /// Returns the assigned result when one is set. Otherwise it builds a fresh
        /// WaitForUserPayingResponseModel from this object's flat fields on each read, with
        /// extraData empty, so changes made to that copy are not kept.
        /// </summary>
        public WaitForUserPayingResponseModel payResult
        {
            get
            {
                if (_payResult == null)
                {
                    return new WaitForUserPayingResponseModel {bizStatus=this.bizStatus,buyerPayAmount=this.buyerPayAmount, externalOrderNo=this.externalOrderNo, extraData=string.Empty,localOrderNo=this.localOrderNo,payStatus=this.payStatus,refundAmount=this.refundAmount };
                }
                else
                {
                    return _payResult;
                }
            }
            set { _payResult = value; }
        }
        public int bizStatus { get; set; }
        public decimal buyerPayAmount { get; set; }

        public string externalOrderNo { get; set; }

        public string localOrderNo { get; set; }

        public int payStatus { get; set; }

        public decimal receiptAmount { get; set; }

        public decimal refundAmount { get; set; }
    }
}
