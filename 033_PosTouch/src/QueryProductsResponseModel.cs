/*
 * Response whose data is a list of domain Product objects, hiding the base data member.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    internal class QueryProductsResponseModel : NewJsonResult
    {
        public new List<PeltaLin.Domain.Objects.Product> data { get; set; }
    }
}
