using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// One product of a product collection query result.
    /// </summary>
    [Serializable]
    public class QueryProductCollectReponseDetail
    {
        /// <summary>Uid of the collection record (UpdateProductCollect marks records by it).</summary>
        public long uid { get; set; }

        public long productUid { get; set; }

        public string productName { get; set; }

        /// <summary>1 once the record's label has been printed.</summary>
        public int printState { get; set; }
    }
}
