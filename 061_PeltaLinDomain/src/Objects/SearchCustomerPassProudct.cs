/*
 * Carries a customer UID as a filter for searching pass products.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class SearchCustomerPassProudct
    {
        public long cutsomerUid { get; set; }
    }
}
