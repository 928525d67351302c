namespace PeltaLin.Domain.Objects
{
    public partial class ProductSelectorViewSetting
    {
        /// <summary>
        /// Leave out the products whose supply is stopped (the goods-received screen (053) sets it for the
        /// agricultural and retail editions with the product life cycle on), as ProductMatchingQuery's
        /// ExcludeStopSupplyProduct does for a search.
        /// </summary>
        public bool ExcludeStopSupplyProduct { get; set; }
    }
}
