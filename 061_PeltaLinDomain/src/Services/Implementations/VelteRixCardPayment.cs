/*
 * A POS scan-code payment for VelteRix cards, built on JavaThirdPayPosScanCode. Before the base
 * payment call, it packs the chosen cards, the customer phone, the remark and the selected
 * payments into ExtParams, and joins the card numbers into ScanCode. GetCardList and GetPayments
 * turn cards and payments into the anonymous objects placed in those parameters. QueryVelteRixCard
 * checks a single card through IThirdPayServices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;

namespace PeltaLin.Domain.Services.Implementations
{
    public class VelteRixCardPayment : JavaThirdPayPosScanCode
    {
        public const int LeShanPaymentCode = -1317;

        public List<VelteRixCardCost> UseCards { get; set; }
        public VelteRixCardPayment(int payCode, string paymentName, string paymentStringId) : base(payCode, paymentName, paymentStringId)
        {
        }
        protected override bool DoJavaUnifiedPaymentPosScanClient(int timeout, out string msg)
        {
            var context = this.CurrentContext as PaymentCaculateContext;
            // Without a PaymentCaculateContext, or with no cards, ExtParams and ScanCode keep
            // whatever they held and the base call proceeds unchanged.
            if (context != null && UseCards != null && UseCards.Count > 0)
            {
                this.ExtParams = new
                {
                    customerTel = context.Customer?.Tel,
                    remark = context.GetRemarkWithAdditionalRemark(),
                    payments = GetPayments(context.SelectedPayments),
                    cardList = GetCardList(UseCards)
                };
                // Cards numbered A1 and B2 give ScanCode "A1,B2".
                this.ScanCode = string.Join(",", UseCards.Select(T => T.CardNO));
            }
            return base.DoJavaUnifiedPaymentPosScanClient(timeout, out msg);
        }

        public List<object> GetCardList(IEnumerable<VelteRixCardCost> cardCosts)
        {
            List<object> cardObjs = new List<object>();
            // Null or empty input returns an empty list, never null.
            if (cardCosts == null || cardCosts.Count() == 0) return cardObjs;
            foreach (var cardCost in cardCosts)
            {
                var cardObj = new
                {
                    cardNO = cardCost.CardNO,
                    code = cardCost.Code,
                    useAmount = cardCost.UseAmount
                };
                cardObjs.Add(cardObj);
            }
            return cardObjs;
        }

        public List<object> GetPayments(IEnumerable<IPayment> payments)
        {
            List<object> payObjs = new List<object>();
            if (payments == null || payments.Count() == 0) return payObjs;

            foreach (var payment in payments)
            {
                // Each payment contributes only its name and BookAmount.
                var payObj = new
                {
                    paymentName = payment.PaymentName,
                    amount = payment.BookAmount
                };
                payObjs.Add(payObj);
            }

            return payObjs;
        }

        public VelteRixCardCost QueryVelteRixCard(VelteRixCardCost card, out string msg)
        {
            try
            {
                msg = "";
                var thirdPayServices = ObjectsContainer.GetObject<IThirdPayServices>(false);
                VelteRixCardCost cost = new VelteRixCardCost();
                // Queries with this payment's code and a fixed timeout argument of 6000. The
                // inherited cannelDelegate field is passed by ref, so whatever the service stores
                // in it stays on this payment object.
                if (thirdPayServices.JavaUnifiedPaymentVelteRixCardQuery(new UnifiedPaymentVelteRixCardQueryRequestModel() 
                {
                    paymethodCode= this.GetPaymentCode(),
                    cardNo= card.CardNO,
                    code = card.Code
                }, 6000,out cost, out msg,ref this.cannelDelegate))
                {
                    // The card number and code are copied from the input, so the returned cost
                    // always names the card that was asked about.
                    cost.CardNO = card.CardNO;
                    cost.Code = card.Code;
                    return cost;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                // A failed query and an exception both return null; msg holds either the service's
                // text or the exception message.
                msg = ex.Message;
                return null;
            }
        }
    }
}
