/*
 * Request and response for looking up the buy prices of several products. The request sends
 * productUids. The response returns ProductBuyPrice entries, each pairing a product uid with its
 * price.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class QueryBuyPriceRequestModel : BaseApiModel
    {
        public QueryBuyPriceRequestModel() { }

        /// <summary>
        /// Stores the caller's list itself, not a copy, so later changes to that list show up in
        /// the request.
        /// </summary>
        public QueryBuyPriceRequestModel(Owner vUser, List<long> pUids)
        {
            account = vUser.Account;
            password = vUser.Password;
            productUids = pUids;
        }

        public List<long> productUids { get; set; }
    }

    [Serializable]
    class ProductBuyPrice
    {
        public long productUid { get; set; }
        public decimal buyPrice { get; set; }
    }

    [Serializable]
    class QueryBuyPriceResponeModel : NewJsonResult
    {
        public List<ProductBuyPrice> data { get; set; }
    }
}
