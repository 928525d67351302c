using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A customer pass product (times card) the cashier expects the order to use.
    /// </summary>
    [Serializable]
    public class ExpectedCustomerPassProduct
    {
        /// <summary>
        /// No uid (null) is 0.
        /// </summary>
        public ExpectedCustomerPassProduct(long? customerPassProductUid)
        {
            CustomerPassProductUid = customerPassProductUid ?? 0;
        }

        public long CustomerPassProductUid { get; set; }
    }
}
