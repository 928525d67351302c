/*
 * Adds no behaviour of its own: it inherits everything from JavaThirdPayPosScanCode, and its one
 * override passes DoPay straight to the base.
 */
using PeltaLin.PaymentModule.Implementations;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.Infrastructure.IO;
using System;
using System.Timers;


namespace PeltaLin.Domain.Services.Implementations
{
   public class JavaThirdPayFacePay: JavaThirdPayPosScanCode
    {
        public JavaThirdPayFacePay(int payCode, string paymentName, string paymentStringId) : base(payCode, paymentName, paymentStringId)
        {
        }
        /// <summary>
        /// The callback reaches the base flow unchanged.
        /// </summary>
        public override bool DoPay(Action<ProgressStep> checkProgressCallback)
        {
            return base.DoPay(checkProgressCallback);
        }
    }
}
