/*
 * Response on NewJsonResult whose data carries one CustomerAttachedInfo.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class QueryAttachedInfoResponseModel : NewJsonResult
    {
        public CustomerAttachedInfo data { get; set; }
    }
}
