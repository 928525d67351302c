/*
 * Response to a QR-code payment wait. It is based on NewStoreJsonResult and returns the pay method
 * with the receipt and buyer-paid amounts.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class WaitForUserQrCodePayingResponeModel:  NewStoreJsonResult
    {
        public WaitForUserQrCodePayingResult Result { get; set; }
    }

    [Serializable]
    class WaitForUserQrCodePayingResult
    {
        public string paymethod { get; set; }
        /// <summary>
        /// Receipt and buyer amounts are separate values and may differ.
        /// </summary>
        public decimal receiptAmount { get; set; }
        public decimal buyerPayAmount { get; set; }
    }
}
