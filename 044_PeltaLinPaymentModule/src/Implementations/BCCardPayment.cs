/*
 * Builds requests for a card payment on a BC device. Every request from the base builder gets the
 * entry type fixed at construction and an empty PayCode. Cancel and refund requests also get
 * original-transaction data taken from DevicePayResult.
 */
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices;

namespace PeltaLin.PaymentModule.Implementations
{
    public class BCCardPayment : LocalDevicePay
    {
        public const string DeviceType = "BC";

        private readonly PayDeviceEntryType _payEntry;

        public BCCardPayment(PayDeviceType deviceType, int payCode, string paymentName, string paymentStringId, PayDeviceEntryType payEntry)
            : base(deviceType, payCode, paymentName, paymentStringId)
        {
            _payEntry = payEntry;

        }

        protected override PayDeviceRequest CreateRequest(TransactionType transactionType)
        {
            var request = base.CreateRequest(transactionType);
            request.Entry = _payEntry;
            // PayCode is overwritten with an empty string, whatever the base builder put there.
            request.PayCode = string.Empty;

            // Other transaction types carry only the base fields, the entry and the empty PayCode.
            if (transactionType == TransactionType.Cancel || transactionType == TransactionType.Refund)
            {
                BCBankPosDevice.FillOriginalTransactionInfo(request, DevicePayResult);
            }


            return request;
        }
    }
}
