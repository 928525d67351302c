using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Which products a product search keeps: the switches ProductWorkSpace turns into joins and
    /// WHERE conditions. All false keeps enabled products shown in the e-shop and in visible
    /// categories.
    /// </summary>
    [Serializable]
    public class SearchProductOptions
    {
        /// <summary>
        /// Disabled products are found too.
        /// </summary>
        public bool IncludeProductDisable { get; set; }

        /// <summary>
        /// Products hidden from the e-shop are found too.
        /// </summary>
        public bool IncludeHideFromEShop { get; set; }

        /// <summary>
        /// With IncludeHideFromEShop off, a product hidden from the e-shop is left out even when it
        /// is flagged hideFromOrder.
        /// </summary>
        public bool ExcludeHideFromOrder { get; set; }

        /// <summary>
        /// Products of categories hidden from the client are found too.
        /// </summary>
        public bool IncludeHideCategroyProduct { get; set; }

        /// <summary>
        /// Products whose pass promotion is not valid today are left out.
        /// </summary>
        public bool ExcludeInvalidPassProduct { get; set; }

        /// <summary>
        /// Only products that can be booked by appointment.
        /// </summary>
        public bool CanAppointed { get; set; }

        /// <summary>
        /// Only products mapped to a tag of the tag group the search uses.
        /// </summary>
        public bool ExcludeNotInTagProduct { get; set; }
    }
}
