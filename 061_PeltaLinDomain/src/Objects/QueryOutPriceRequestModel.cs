using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Lets runtime serializers that honor the attribute serialize instances of this model.
    /// </summary>
    [Serializable]
    internal class QueryOutPriceRequestModel: BaseApiModel
    {
        /// <summary>
        /// Holds 64-bit product identifiers and stays null until a caller assigns a list.
        /// </summary>
        public List<Int64> productUids { get; set; }
        public int targetUserId { get; set; }
    }
}
