/*
 * Exposes the ProductRapiCashier record held by a pegging product item, read-only.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.ProductModule.ViewModels.PeggingProductSelector
{
    internal interface IPeggingProductItem
    {
        ProductRapiCashier ProductRapiCashier { get; }
    }
}
