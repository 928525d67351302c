/*
 * Response result whose data property holds the generated alliance code result.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PosTouch
{
    [Serializable]
    class GenerateAllianceCodeResponseModel : NewJsonResult
    {
        public GenerateAllianceCodeResult data { get; set; }
    }
}
