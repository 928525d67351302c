/*
 * Response on NewJsonResult whose data is one QueryBirthdayCustomerData object.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class QueryBirthdayCustomerResponseModel : NewJsonResult
    {
        public QueryBirthdayCustomerData data { get; set; }
    }
}
