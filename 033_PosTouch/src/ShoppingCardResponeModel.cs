/*
 * Response carrying the list of shopping cards returned for a customer.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class ShoppingCardResponeModel: NewJsonResult
    {
        public List<ShoppingCard> data { get; set; }
    }
}
