using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A donation choice of the till's donate control, handed on by DonateEventArgs; no caller reads
    /// its content.
    /// </summary>
    [Serializable]
    public class V_DonateItem
    {
    }
}
