namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// Constants of the payment module (RemarkEditViewModel reads them through "using static").
    /// Held in no part: written from its callers.
    /// </summary>
    public static class Constans
    {
        /// <summary>
        /// The content types of the order note quick phrases (IOrderNoteQuickPhrasesRepository): the
        /// shopping cart's screens ask 1 for item remarks, 2 for order remarks and 5 for price change
        /// reasons.
        /// </summary>
        public enum OrderNoteType
        {
            ItemRemark = 1,
            Remark = 2,
            ChangePriceReason = 5,
        }
    }

    /// <summary>
    /// The quick phrase content types the payment page asks for (FreeOrderViewModel). No part gives the
    /// number of the free-order reasons; 3 is the first one the other screens leave unused.
    /// </summary>
    public enum OrderNoteQuickPhrasesContentType
    {
        ItemRemark = 1,
        Remark = 2,
        FreeOrder = 3,
        ChangePriceReason = 5,
    }
}
