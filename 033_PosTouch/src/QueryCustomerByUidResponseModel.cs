/*
 * Response whose data member is a single Customer, hiding the base data member.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PosTouch
{
    [Serializable]
    class QueryCustomerByUidResponseModel : NewJsonResult
    {
        public new Customer data { get; set; }
    }
}
