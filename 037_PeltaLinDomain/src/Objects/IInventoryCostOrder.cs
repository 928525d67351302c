/*
 * Contract for an order whose items feed inventory cost handling. Its stock occupation details can
 * be read, or replaced as a whole set.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public interface IInventoryCostOrder
    {
        String GetOrderSN();
        Int16 GetOrderType();
        IEnumerable<IInventoryCostItem> GetInventoryCostItems();
        IEnumerable<ProductStockOccupationDetail> GetStockOccupationDetails();
        void SetStockOccupationDetails(IEnumerable<ProductStockOccupationDetail> stockOccupationDetails);
    }
}
