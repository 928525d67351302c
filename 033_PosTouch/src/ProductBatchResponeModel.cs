/*
 * Response whose data is a list of ProductBatch records.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PosTouch
{
    class ProductBatchResponeModel : NewJsonResult
    {
        public List<ProductBatch> data { get; set; }
    }
}
