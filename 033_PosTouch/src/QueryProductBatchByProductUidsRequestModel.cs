/*
 * Request for product batches of the given product uids; queryCurrentStockIsNotEmpty starts at 1
 * and is sent that way unless a caller changes it. The constructor stores the uid list by
 * reference.
 */
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class QueryProductBatchByProductUidsRequestModel : BaseApiModel
    {
        public QueryProductBatchByProductUidsRequestModel() { }
        public QueryProductBatchByProductUidsRequestModel(PeltaLin.Domain.Objects.Owner vUser, List<long> productUids)
        {
            account = vUser.Account;
            password = vUser.Password;
            this.productUids = productUids;
        }           
        public List<long> productUids { get; set; }
        public int queryCurrentStockIsNotEmpty { get; set; } = 1;
    }
}
