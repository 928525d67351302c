using Xunit;

namespace PeltaLin.Tests.PosTouch.Tickets
{
    using PeltaLin.Domain.Objects;
    using global::PosTouch.ViewModels.TicketViewModels.TicketItemForRetail;

    /// <summary>
    /// The retail ticket item editor: the discount rate sets the selling price, confirming gives the line its
    /// quantity and a manual price, and a quantity of 0 changes nothing.
    /// </summary>
    public class RetailTicketItemEditorTests
    {
        [Fact]
        public void The_rate_sets_the_price_and_confirming_gives_the_line_a_manual_price()
        {
            var line = new V_TicketItem { ProductUId = 7, Name = "衬衫", Quantity = 1m, Price = 80m, PromotionalPrice = 80m };
            var editor = new TicketItemForRetailViewModel(new V_Ticket(), line, true);

            editor.DiscountRate = 75m;
            editor.Quantity = 2m;
            Assert.Equal(60m, editor.CurrentSellPrice);
            Assert.Equal(120m, editor.SubTotalPrice);

            string message;
            editor.Quantity = 0m;
            Assert.False(editor.Apply(out message));
            Assert.Equal(1m, line.Quantity);
            Assert.Null(line.ManualPrice);

            editor.Quantity = 2m;
            Assert.True(editor.Apply(out message));
            Assert.Equal(2m, line.Quantity);
            Assert.Equal(60m, line.ManualPrice);
        }
    }
}
