/*
 * Supplies a payment's QR code as a System.Drawing bitmap image.
 */
namespace PeltaLin.Domain.Services
{
    public interface IQRCCodePayment
    {
        System.Drawing.Bitmap GetQRCCode();
    }
}
