/*
 * Response listing product stock after an unpack. Each entry gives a product uid, its stock and an
 * optional buy price.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain;

namespace PosTouch
{
    [Serializable]
    class UnPackCaseProductResponeModel : NewJsonResult
    {
        public List<ProductStock> data { get; set; }
    }

    [Serializable]
    class ProductStock
    {
        public long productUid { get; set; }
        public decimal stock { get; set; }
        /// <summary>
        /// Null when no buy price is returned.
        /// </summary>
        public decimal? buyPrice { get; set; }
    }
}
