/*
 * Response on NewJsonResult whose data lists ProductBatch entries.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    class ProductBatchResponeModel : NewJsonResult
    {
        public List<ProductBatch> data { get; set; }
    }
}
