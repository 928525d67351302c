using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.Leisure
{
    using PeltaLin.Domain.Objects;
    using global::PosTouch;
    using global::PosTouch.ViewModels.LeisurePage;

    /// <summary>
    /// The card of a held order on the leisure board (074 OrderViemModel): a combo shows once at its combo price,
    /// a card shows at most two lines and "...", a walk-in customer is shown as such, a long wait is urgent.
    /// </summary>
    public class LeisureOrderCardTests
    {
        [Fact]
        public void HeldOrderCard_ComboOnce_AtMostTwoLinesAndMore_WalkInCustomer_Urgent()
        {
            var order = new PendingOrderExtend
            {
                Order = new PendingOrder { Uid = 5, TotalAmount = 88m, CreatedDateTime = DateTime.Now.AddMinutes(-10), BrandNo = "A12" },
                Items = new List<PendingOrderItem>
                {
                    new PendingOrderItem { ProductName = "wash", SellPrice = 20m, Quantity = 1m, PromotionComboGroupBatchNo = "B1", PromotionComboGroupName = "Wash and cut", PromotionComboGroupSellPrice = 50m, PromotionComboGroupQuantity = 2m },
                    new PendingOrderItem { ProductName = "cut", SellPrice = 30m, Quantity = 1m, PromotionComboGroupBatchNo = "B1", PromotionComboGroupName = "Wash and cut", PromotionComboGroupSellPrice = 50m, PromotionComboGroupQuantity = 2m },
                    new PendingOrderItem { ProductName = "dye", SellPrice = 15m, Quantity = 2m },
                    new PendingOrderItem { ProductName = "perm", SellPrice = 40m, Quantity = 1m },
                    new PendingOrderItem { ProductName = "care", SellPrice = 10m, Quantity = 1m },
                }
            };

            var card = new OrderViemModel(null, order);

            Assert.Equal(new[] { "Wash and cut", "dye", "..." }, card.ItemsForDisplay.Select(o => o.Name).ToArray());
            Assert.Equal(100m.ToMoney(), card.ItemsForDisplay[0].Amount);
            Assert.Equal(30m.ToMoney(), card.ItemsForDisplay[1].Amount);
            Assert.Equal("散客", card.CustomerName);
            Assert.Equal("A12", card.BrandNo);
            Assert.True(card.IsUrgent);
        }
    }
}
