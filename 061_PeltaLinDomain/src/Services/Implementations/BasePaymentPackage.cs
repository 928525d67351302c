/*
 * Base for payments that group several member payments under one entry. The constructor marks the
 * object as a package and passes -1 as the pay code. SetCurrentPackagePayment fills the member
 * list and its code snapshot, and membership tests and Premise depend on it. Ticket records and
 * the current name are built from SuccessPayments, which subclasses fill once members have
 * actually paid.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 基础支付组包
    /// </summary>
    public abstract class BasePaymentPackage : BasePayment , IPaymentPackage
    {
        public BasePaymentPackage(string name , PaymentPackageType packageType) : base(-1)
        {
            this.PaymentName = name;
            this.PayMethodType = PayMethodType.PaymentPackage;
            this.PackageType = packageType;
        }

        public PaymentPackageType PackageType { get; protected set; }

        protected IEnumerable<IPayment> Payments { get; set; }

        /// <summary>
        /// 当前成功的支付列表
        /// </summary>
        public IEnumerable<IPayment> SuccessPayments { get; protected set; }

        /// <summary>
        /// 组包支付方式
        /// </summary>
        public int[] PaymentCodes { get; protected set; }

        public override IEnumerable<TicketPayment> BuildTicketPayments()
        {
            var back = new List<TicketPayment>();

            if (this.SuccessPayments != null)
            {
                foreach (var item in this.SuccessPayments)
                {
                    var r = item.BuildTicketPayments();
                    back.AddRange(r);
                }
            }

            return back;
        }

        public override bool Premise(out string msg)
        {
            msg = string.Empty;
            // msg is always empty; the result is true only when members are set and there is at
            // least one.
            return this.Payments != null && this.Payments.Count() > 0;
        }

        public virtual void SetCurrentPackagePayment(IEnumerable<IPayment> payments)
        {
            // Packages cannot be nested; any member that is itself a package makes the whole call
            // throw before any state changes.
            if(payments!=null && payments.Any(o => o is IPaymentPackage))
            {
                throw new ArgumentException("支付组包不支持再次组包！".Localize());
            }
            this.Payments = payments;
            if(payments!=null)
            {
                // Codes are captured once here; passing null keeps whatever PaymentCodes held
                // before.
                this.PaymentCodes = payments.Select(o => o.GetPaymentCode()).ToArray();
            }
            // The package sorts with its earliest-shown member; members with sort numbers 3 and 7
            // give the package 3.
            if (payments != null && payments.Any()) this.ShowSortNumber=payments.Min(o => o.ShowSortNumber);
        }

        public virtual bool PaymentInPackage(IPayment payment)
        {
            if(payment is IPaymentPackage)
            {
                return false;
            }

            var code = payment.GetPaymentCode();

            // Needs SetCurrentPackagePayment with a non-null list first; before that PaymentCodes
            // is null.
            return this.PaymentCodes.Contains(code);
        }

        public virtual string GetCurrentPaymentName()
        {
            if (this.SuccessPayments == null) return null;
            var names = this.SuccessPayments.Select(o => o.PaymentName).ToArray();
            // Names of members that succeeded, comma-joined, for example "A,B"; null means nothing
            // has succeeded yet.
            return string.Join(",", names);
        }

        public override int GetHashCode(IPayment obj)
        {
            var payment = obj as BasePaymentPackage;
            if (payment == null || this.PaymentCodes==null)
            {
                return base.GetHashCode(obj);
            }

            // Built from this instance's codes: codes {1, -2} give 10000 + 20000 = 30000, plus the
            // package type's hash.
            return this.PaymentCodes.Sum(o => Math.Abs(o)*10000)+this.PackageType.GetHashCode();
        }

    }
}
