/*
 * Response on NewStoreJsonResult rather than NewJsonResult, whose capitalized Result holds a
 * UnifiedPaymentClientScanPosResponseModel.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class QrCodePaymentGenerateResponeModel : NewStoreJsonResult
    {
        public UnifiedPaymentClientScanPosResponseModel Result
        {
            get;
            set;
        }
    }
}
