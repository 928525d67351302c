namespace PeltaLin.Domain.Objects
{
    public partial class ProductOrderStatus
    {
        /// <summary>
        /// The logistics platform of a delivered web order (ticket module, 063).
        /// </summary>
        public string LogisticsPlatformKey { get; set; }
    }
}
