using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A donation choice of the till's donate control, handed on by DonateEventArgs; the control shows
    /// its title.
    /// </summary>
    [Serializable]
    public class V_DonateItem
    {
        /// <summary>The donation's title shown on the control.</summary>
        public string Title { get; set; }
    }
}
