/*
 * Holds one public static switch shared across the whole process, false until some code sets it.
 */
namespace PeltaLin.PaymentModule
{
    public static class PaymentModuleSettings
    {
        /// <summary>
        /// Not readonly, so any caller can change it at runtime.
        /// </summary>
        public static bool HideSettingsEntranceOfDefaultSelectPaymentMethod = false;
    }
}
