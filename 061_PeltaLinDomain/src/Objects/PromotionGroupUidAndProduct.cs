/*
 * Groups a product list under one pass product uid and one promotion group uid.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class PromotionGroupUidAndProduct
    {
        public List<Product> productList { get; set; }
        public long passProductUid { get; set; }
        public long promotionGroupUid { get; set; }
    }
}
