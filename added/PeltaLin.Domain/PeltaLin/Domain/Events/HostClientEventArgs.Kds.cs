using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Events
{
    public partial class HostClientEventArgs
    {
        /// <summary>
        /// The printer (kitchen display) a DoKDS request goes to.
        /// </summary>
        public long PrintId { get; set; }

        /// <summary>
        /// The kitchen order a DoKDS request sends to the kitchen display.
        /// </summary>
        public KitchenOrder KitchenOrder { get; set; }

        /// <summary>
        /// The kitchen display's data of a DoKDS request (its JSON).
        /// </summary>
        public string Data { get; set; }
    }
}
