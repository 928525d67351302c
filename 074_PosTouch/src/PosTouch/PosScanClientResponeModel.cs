/*
 * Response on NewJsonResult whose UnifiedPaymentPosScanClientResponseModel sits under result, not
 * data.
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
