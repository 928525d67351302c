/*
 * Ticket item fields that can take focus. Implicit values run 0 to 14 in declaration order, so
 * inserting a member shifts the later values.
 */
namespace PeltaLin.Domain.Objects.Orders
{
  public enum TicketItemFocusEnum
  {
    ChangeMoney,
    ChangePromotion,
    Number,
    CurrentSellPrice,
    GiftNumber,
    PRICE,
    RATE,
    SELLPRICE,
    GIFTNUMBER,
    DiscountPrice,
    DiscountRate,
    SellPrice,
    Gift,
    Qty,
    Quantity,
  }
}
