/*
 * Declares editing of a ticket item: price, attributes, discount rate, discount amount and
 * subtotal. The setters take an Auth flag that defaults to true, and one member checks values
 * against a maximum system price.
 */
namespace PeltaLin.Domain.Services
{
    public interface ITicketItemService
    {
        void ChangeProductPrice(object obj);
        void SetCurrentProduct(object p);
        void LoadProductAttribute(object obj);
        void SetDiscountRate(decimal value, bool Auth = true);
        void SetDiscountAmount(decimal amount, bool Auth = true);
        decimal GetDiscountRate();
        decimal GetSubtotal();
        void SetSubtotal(decimal subtotal, bool Auth = true);
        bool VerifyLimitMaxSystemPrice(decimal newPrice = -1, decimal newDiscount = -1, decimal newSubtotal = -1);
    }
}
