/*
 * Scan-code counterpart of the BC card payment. It always registers as PayDeviceType.ScanCode,
 * with false as the last base argument. It fixes an entry type at construction and adds it to each
 * base-built request, along with original-transaction data for cancel and refund.
 */
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices;

namespace PeltaLin.PaymentModule.Implementations
{
    public class BCScanCodePayment: LocalScanCodeRecordPayment
    {
        public const string DeviceType = "BC";

        private readonly PayDeviceEntryType _entry;
        public BCScanCodePayment(int payCode, string paymentName, string paymentStringId, string payMode)
            : base(PayDeviceType.ScanCode, payCode, paymentName, paymentStringId,false)
        {
            // The entry is resolved from the pay-mode string once, here, and CreateRequest reuses
            // the stored value on every call.
            _entry = BCBankPosDevice.GetEntryByPayMode(payMode);

        }
        public BCScanCodePayment(int payCode, string paymentName, string paymentStringId,PayDeviceEntryType entry)
            : base(PayDeviceType.ScanCode, payCode, paymentName, paymentStringId,false)
        {
            _entry = entry;

        }


        protected override PayDeviceRequest CreateRequest(TransactionType transactionType)
        {
            var request = base.CreateRequest(transactionType);
            // PayCode is left as the base builder set it, unlike the card payment, which blanks
            // it.
            request.Entry = _entry;

            if (transactionType == TransactionType.Cancel || transactionType == TransactionType.Refund)
            {
                BCBankPosDevice.FillOriginalTransactionInfo(request, DevicePayResult);
            }


            return request;
        }

    }
}
