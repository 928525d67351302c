/*
 * Request and response shapes for polling a QR-code payment. The request copies account and
 * password from an Owner and names the local order number. The response's Result reports the
 * payment method and the received and buyer-paid amounts.
 */
using System;
using PeltaLin.Domain.Objects;


namespace PosTouch
{
    [Serializable]
    class WaitForUserQrCodePayingRequestModel : BaseApiModel
    {
        public WaitForUserQrCodePayingRequestModel()
        {

        }

        public WaitForUserQrCodePayingRequestModel(PeltaLin.Domain.Objects.Owner vUser)
        {
            this.account = vUser.Account;
            this.password = vUser.Password;
        }

        public string localOrderNo { get; set; }
    }

    [Serializable]
    class WaitForUserQrCodePayingResponeModel : NewStoreJsonResult
    {
        public WaitForUserQrCodePayingResult Result { get; set; }
    }

    [Serializable]
    class WaitForUserQrCodePayingResult
    {
        /// <summary>
        /// 支付方式：
        /// 微信支付：WECHAT
        /// 支付宝：ALIPAY
        /// </summary>
        public string paymethod { get; set; }
        public decimal receiptAmount { get; set; }
        public decimal buyerPayAmount { get; set; }
    }
}
