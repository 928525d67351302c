/*
 * Response wrapper whose result property carries a UnifiedPaymentPosScanClientResponseModel.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class PosScanClientResponeModel : NewJsonResult
    {
        public UnifiedPaymentPosScanClientResponseModel result { get; set; }
    }
}
