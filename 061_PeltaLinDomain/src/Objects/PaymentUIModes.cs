namespace PeltaLin.Domain.Objects
{
    //支付界面模式
    public enum PaymentUIModes
    {
        /// <summary>
        /// Lite = 0 is what an unset field holds.
        /// </summary>
        Lite = 0,  //精简模式
        Full = 1,  //完整模式,

        // Modes the payment settings service names.
        Joined=2,
        Separated=3,
    }
}
