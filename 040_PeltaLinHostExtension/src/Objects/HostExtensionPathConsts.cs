/*
 * Adds relative request paths for querying product stock and stock occupation to the inherited
 * PathConsts constants.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.HostExtension.Objects
{
    internal class HostExtensionPathConsts : PathConsts
    {
        internal const string QueryStockByProductUids = "peltalin-api2/pos/v1/product/queryStockByProductUids";

        internal const string QueryStockOccupation = "/peltalin-api2/pos/v1/productStock/queryStockOccupation";
    }
}
