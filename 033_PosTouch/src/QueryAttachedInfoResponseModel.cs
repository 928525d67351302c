/*
 * Typed result whose data property carries the customer's attached info.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class QueryAttachedInfoResponseModel : NewJsonResult
    {
        public QueryAttachedInfoResponseModel()
        {

        }

        public CustomerAttachedInfo data { get; set; }
    }
}
