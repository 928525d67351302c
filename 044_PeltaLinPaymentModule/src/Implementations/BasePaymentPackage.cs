/*
 * Groups several payments under one package code. SetCurrentPackagePayment records the member
 * payments, their codes, an enabled flag and a sort number, and it rejects nested packages.
 * Premise then requires at least one member. BuildTicketPayments either collects the records of
 * the successful member payments or emits a single record for the package itself. Hashing depends
 * on the set of member codes and the package type rather than on a single payment code.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.PaymentModule.Implementations
{
    public abstract class BasePaymentPackage : BasePayment, IPaymentPackage
    {
        public BasePaymentPackage(int packageCode, string name, PaymentPackageType packageType) : base(packageCode)
        {
            this.PaymentName = name;
            this.PayMethodType = PayMethodType.PaymentPackage;
            this.PackageType = packageType;
        }

        public PaymentPackageType PackageType
        {
            get;
            protected set;
        }

        public int PackagePaymentCode
        {
            get;set;
        }

        protected IEnumerable<IPayment> Payments
        {
            get;set;
        }

        public int[] PaymentCodes
        {
            get;
            protected set;
        }

        /// <summary>
        /// Collects the records of each successful member payment; if no successful payments are
        /// recorded, it emits one record for the package itself.
        /// </summary>
        public override IEnumerable<TicketPayment> BuildTicketPayments()
        {
            List<TicketPayment> ticketPayments = new List<TicketPayment>();
            if (this.SuccessPayments != null)
            {
                foreach (var payment in this.SuccessPayments)
                {
                    var paymentTicketPayments = payment.BuildTicketPayments();
                    ticketPayments.AddRange(paymentTicketPayments);
                }
            }
            else
            {
                ticketPayments.Add(this.BuildTicketPayment());
            }
            return ticketPayments;
        }

        /// <summary>
        /// Uses PackagePaymentCode rather than the constructor code as the method code, and reads
        /// OrderUId from CurrentContext, which must already be set, as Caculate does.
        /// </summary>
        private TicketPayment BuildTicketPayment()
        {
            return new TicketPayment
            {
                UId = this.TicketPaymentId,
                Amount = this.PayAmount,
                PaymentDiscountAmount = this.PaymentDiscountAmount,
                PayMethod = this.PaymentName,
                PayMethodCode = this.PackagePaymentCode,
                PayMethodName = this.PaymentName,
                TicketUId = this.CurrentContext.OrderUId,
                ReceivedAmount = this.PayAmount
            };
        }

        public override bool Premise(out string msg)
        {
            msg = string.Empty;
            return this.Payments != null && this.Payments.Count() > 0;
        }

        /// <summary>
        /// Rejects any nested package. A null list clears Payments but leaves the earlier
        /// PaymentCodes in place, and a non-empty list gives the package the lowest sort number
        /// among its members.
        /// </summary>
        public virtual void SetCurrentPackagePayment(IEnumerable<IPayment> payments)
        {
            if(payments != null)
            {
                if(payments.Any(o=>o is IPaymentPackage))
                {
                    throw new ArgumentException("支付组包不支持再次组包！".Localize());
                }
            }

            this.Payments = payments;
            this.Enable = true;

            if (payments != null)
            {
                this.PaymentCodes = payments.Select(o => o.GetPaymentCode()).ToArray();
            }

            if (payments != null && payments.Any())
            {
                this.ShowSortNumber = payments.Min(o => o.ShowSortNumber);
            }
        }

        /// <summary>
        /// Relies on PaymentCodes set by SetCurrentPackagePayment; a package is never counted as a
        /// member.
        /// </summary>
        public virtual bool PaymentInPackage(IPayment payment)
        {
            if(payment is IPaymentPackage)
            {
                return false;
            }
            int paymentCode = payment.GetPaymentCode();
            return this.PaymentCodes.Contains(paymentCode);
        }

        #region 公共方法

        public IEnumerable<IPayment> SuccessPayments
        {
            get;
            protected set;
        }

        public virtual string GetCurrentPaymentName()
        {
            if (this.SuccessPayments == null)
                return null;

            string[] payNames = this.SuccessPayments
                .Select(o => o.PaymentName)
                .ToArray();
            return string.Join(",", payNames);
        }
        #endregion
        /// <summary>
        /// Sorts the codes so their order does not matter: {3,1} and {1,3} both join to "1,3". The
        /// package type is then added, so packages of different types differ.
        /// </summary>
        public override int GetHashCode(IPayment obj)
        {
            if(obj is BasePaymentPackage && this.PaymentCodes != null)
            {
                var paymentCodes = this.PaymentCodes.ToList();
                paymentCodes.Sort();
                return string.Join(",", paymentCodes).GetHashCode() + this.PackageType.GetHashCode();
            }
            return base.GetHashCode(obj);
        }
    }
}
