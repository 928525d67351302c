/*
 * Holds a single quick-cashier code string.
 */
namespace PeltaLin.Domain.Objects
{
    public class QuickCashier
    {
        public string Code { get; set; }
    }
}
