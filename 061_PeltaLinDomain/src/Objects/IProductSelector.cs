/*
 * Callback contract that receives a product selection with its entries, or a changed search
 * keyword.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public interface IProductSelector
    {
        void OnSelected(ProductSelectorFunctionEntry functionEntry,ProductSelectorEntry entry, NodeSelectedResult productSelected);
        void OnSearchKeyChanged(String keyword);
    }
}
