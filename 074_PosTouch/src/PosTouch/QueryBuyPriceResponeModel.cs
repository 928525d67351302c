/*
 * Response on NewJsonResult whose data lists ProductBuyPrice pairs, each a product uid with its
 * buy price.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class QueryBuyPriceResponeModel : NewJsonResult
    {
        public List<ProductBuyPrice> data { get; set; }
    }
}
