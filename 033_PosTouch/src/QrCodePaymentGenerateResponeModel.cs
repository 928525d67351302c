/*
 * Response that derives from NewStoreJsonResult and carries the client-scan payment reply in
 * Result.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class QrCodePaymentGenerateResponeModel : NewStoreJsonResult
    {
        public UnifiedPaymentClientScanPosResponseModel Result { get; set; }
    }
}
