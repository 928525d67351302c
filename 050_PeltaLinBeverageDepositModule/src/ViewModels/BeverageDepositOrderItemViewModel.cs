/*
 * Copies one deposit order item's remaining and deposit quantities, residual rate, mark number and
 * expiry into a bindable row, and takes the display name and attribute6 from the matched product.
 */
using System;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.BeverageDepositModule.ViewModels;

public class BeverageDepositOrderItemViewModel : Bindable
{
    public BeverageDepositOrderItemViewModel(BeverageDepositOrderItem orderItem, Product product)
    {
        RemainQuantity = orderItem.remainQuantity;
        DepositQuantity = orderItem.depositQuantity;
        ResidualRate = orderItem.residualRate;
        MarkNumber = orderItem.markNumber;
        ExpiredDateTime = orderItem.expiredDateTime;
        // With a null product the name falls back to localized unknown-product text and Attribute
        // stays null.
        ProductName = product?.name ?? "未知商品".Localize();
        Attribute = product?.attribute6;
    }

    public string ProductName { get; set; }
    public string Attribute { get; set; }
    public decimal RemainQuantity { get; set; }
    public decimal DepositQuantity { get; set; }
    public decimal ResidualRate { get; set; }
    public string MarkNumber { get; set; }
    /// <summary>
    /// Only the constructor sets the expiry.
    /// </summary>
    public DateTime? ExpiredDateTime { get; private set; }
}
