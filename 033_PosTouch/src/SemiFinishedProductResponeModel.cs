/*
 * Response whose data lists pairs of a record uid and the semi-finished product uid it belongs to.
 */
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class SemiFinishedProductResponeModel : NewJsonResult
    {
        public List<SemiFinishedProduct> data { get; set; }
    }

    [Serializable]
    class SemiFinishedProduct
    {
        public long uid { get; set; }
        public long semiFinishedProductUid { get; set; }
    }
}
