using Xunit;

namespace PeltaLin.Tests.PosTouch.Tickets
{
    using PeltaLin.Domain.Objects;
    using global::PosTouch.ViewModels.Appointment;

    /// <summary>
    /// The minimum-sale rule of the booking cart (AppointmentMinSellQuantityHelper over the domain's
    /// MinSellQuantityAdditionalInfo): a product with a minimum is added with its minimum, a smaller quantity is
    /// refused (and clearing the product is offered), and a product already in the cart is exempt.
    /// </summary>
    public class AppointmentMinSellQuantityTests
    {
        [Fact]
        public void A_product_with_a_minimum_refuses_less_until_it_is_already_in_the_cart()
        {
            var context = new MinSellQuantityContext { ProductUid = 7, ProductName = "蛋挞", MinSellQuantity = 6 };
            var item = new V_TicketItem { ProductUId = 7, Quantity = 6 };
            string msg;

            Assert.Equal(6m, AppointmentMinSellQuantityHelper.GetDefaultAddQuantity(context, 1, true));
            Assert.Equal(1m, AppointmentMinSellQuantityHelper.GetDefaultAddQuantity(context, 1, false));

            AppointmentMinSellQuantityHelper.Apply(item, context);
            AppointmentMinSellQuantityHelper.Apply(item, context);
            Assert.Single(item.AdditionalInfos);

            Assert.False(AppointmentMinSellQuantityHelper.ValidateQuantityChange(item, 4, out msg));
            Assert.Equal("【蛋挞】的起售量为6", msg);
            Assert.True(AppointmentMinSellQuantityHelper.ShouldOfferClearProductOption(item, 4));
            Assert.True(AppointmentMinSellQuantityHelper.ValidateQuantityChange(item, 8, out msg));

            var inCart = new V_TicketItem { ProductUId = 7 };
            AppointmentMinSellQuantityHelper.Apply(inCart, new MinSellQuantityContext { ProductUid = 7, MinSellQuantity = 6, CartQuantity = 2 });
            Assert.True(AppointmentMinSellQuantityHelper.ValidateQuantityChange(inCart, 1, out msg));
            Assert.False(AppointmentMinSellQuantityHelper.ShouldOfferClearProductOption(inCart, 1));
        }
    }
}
