namespace PosTouch.CustomerDisplay
{
    /// <summary>
    /// Members are declared in ascending order, so their implicit values rise from Low to Payment.
    /// </summary>
    public enum CustomerDisplayPriority
    {
        Low,

        Normal,

        Payment,

        /// <summary>
        /// Above all others: what the settings page's display test sends.
        /// </summary>
        FEP
    }
}
