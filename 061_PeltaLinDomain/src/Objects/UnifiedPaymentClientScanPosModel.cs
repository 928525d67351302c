/*
 * Request and response shapes for a payment where the POS shows a code for the customer to scan.
 * The request carries the bill, amount, allowed pay methods and products. The response returns the
 * local order number, a list of per-method QR payloads and a single QR code.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class UnifiedPaymentClientScanPosRequestModel : BasePayApiModel
    {
        public object paymentId { get; set; }

        public UnifiedPaymentOrderInfo billInfo { get; set; }

        public bool toHeader { get; set; }

        public decimal totalAmount { get; set; }

        public IEnumerable<string> paymethods { get; set; }

        /// <summary>
        /// 会员卡，现金卡查询协议
        /// </summary>
        public string businessType { get; set; }

        public string body { get; set; }

        public object extParams { get; set; }

        public string extraData { get; set; }

        public string cashierNumber { get; set; }

       
        public IEnumerable<PaymentProduct> products { get; set; }

        public int? paymethodCode { get; set; }

        /// <summary>
        /// 现金卷核销用户码
        /// </summary>
        public Int64? customerUid { get; set; }


        public IEnumerable<PromotionComboGroupInfo> promotionComboGroupInfos { get; set; }
    }


    public class UnifiedPaymentClientScanPosResponseModel
    {
        public string localOrderNo { get; set; }
        /// <summary>
        /// Per-method QR payloads, each pairing a paymethod with its scan content, returned
        /// alongside the single qrCode string.
        /// </summary>
        public List<QrCodePaymentResponseItem> qrCodeDatas { get; set; }
        public string qrCode { get; set; }
    }

  
    public class QrCodePaymentResponseItem
    {
        /// <summary>
        /// 支付方式
        /// </summary>
        public string paymethod { get; set; }

        /// <summary>
        /// 支付方式扫码内容
        /// </summary>
        public string qrCodeData { get; set; }
    }
}
