// The till's cart (PosTouch._Model.ShoppingcartInstance, built in PosTouch.Logic) fills the event
// args whose setters are internal to the domain (ShoppingcartItemSelectedEventArgs).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PosTouch.Logic")]
// The user module's account sign-in sets SecurityContext.Account (its setter is internal).
[assembly: InternalsVisibleTo("PeltaLin.UserModule")]
// The checkout screen (frmCashier, in the PosTouch exe) marks the ticket's coupons used (V_Ticket.UsedCoupon).
[assembly: InternalsVisibleTo("PosTouch")]
// The card payment (ThirdPayMultipleCardPayment) sends each card's input code (UnifiedPaymentPayChannel.inputCode, setter internal).
[assembly: InternalsVisibleTo("PeltaLin.PaymentModule")]
