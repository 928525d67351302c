using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// One product of a product collection query result.
    /// </summary>
    [Serializable]
    public class QueryProductCollectReponseDetail
    {
    }
}
