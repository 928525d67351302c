/*
 * ApiResult whose data is the customer's list of CustomerPrivilegeCard.
 */
using System;
using System.Collections.Generic;
namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QueryCustomerPrivilegeCardResponeModel:ApiResult
    {
        public List<CustomerPrivilegeCard> data { get; set; }
    }
}
