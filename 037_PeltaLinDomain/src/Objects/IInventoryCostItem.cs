/*
 * Contract for a sold line item that inventory cost logic reads product, quantity and batch from.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public interface IInventoryCostItem
    {
        Int64 GetProductUid();
        Decimal GetSaleQuantity();
        Boolean IsNullBarcodeProduct();
        String GetInventoryBatchNo();
        Boolean SetQuantityWithSaleInventory(Decimal qty);
    }
}
