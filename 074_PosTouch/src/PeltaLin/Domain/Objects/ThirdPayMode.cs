/*
 * Numbers the third-party payment modes, with None (0) meaning no mode.
 */
namespace PeltaLin.Domain.Objects
{
    public enum ThirdPayMode
    {
        None = 0,
        CustomerScanCode = 1,
        PosScanCode = 2,
        WebPay = 3
        
    }
}
