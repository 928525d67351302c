/*
 * Response listing stock per account, each entry holding the account level, account name, company
 * and decimal stock, hiding the base data member.
 */
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class StockInBrotherStoreResponseModel : NewJsonResult
    {
         public new List<StockInBrotherStore> data { get; set; }
    }

    [Serializable]
    class StockInBrotherStore
    {
        public int accountLevel { get; set; }
        public string account { get; set; }
        public string company { get; set; }
        public decimal stock { get; set; }
    }
}
