using System;

namespace PeltaLin.Domain
{
    /// <summary>
    /// How a synced entity maps onto a local table (used by the sync SQL tasks).
    /// </summary>
    [Serializable]
    public class Mapping
    {
    }
}
