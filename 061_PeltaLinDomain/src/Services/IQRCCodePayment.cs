/*
 * Payment that also yields its QR image as a System.Drawing.Bitmap or a WPF BitmapImage, and
 * exposes a Wait that takes a progress callback and returns a bool.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IQRCCodePayment : IPaymentCallable
    {
        System.Drawing.Bitmap GetQRCCode();
        System.Windows.Media.Imaging.BitmapImage GetQRCCodeForWPF();

        /// <summary>
	    /// scan canceled by user
	    /// </summary>
        bool Wait(Action<ProgressStep> checkProgressCallback);
    }
}
