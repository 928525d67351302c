/*
 * Request body for generating a QR payment for a local ticket. It carries the total amount, the
 * ticket uid, the payment method keys and the products being paid for.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class QrCodePaymentGenerateRequestModel : BaseApiModel
    {
        public QrCodePaymentGenerateRequestModel()
        {
        }

        public QrCodePaymentGenerateRequestModel(Owner vUser)
        {
            account = vUser.Account;
            password = vUser.Password;
        }

        public decimal totalAmount { get; set; }//订单总金额，不能小于0.05


        public long ticketUid { get; set; }//本地订单唯一标识


        public List<string> paymethods { get; set; }//传参


        public string description { get; set; }//商品描述(未启用)


        /// <summary>
        /// Typed as IEnumerable rather than List, so the caller can assign an array or a query
        /// directly.
        /// </summary>
        public IEnumerable<PaymentProduct> products { get; set; }
    }
}
