/*
 * Sorts a set of payments into those handled by a coupon package and those left for the caller.
 * SetPayments checks each payment's code against the coupon pay codes from the registered
 * ICouponRepository. It adds coupon-income payments for codes not already present, appends a fixed
 * voucher record payment, and hands the result to the package. After a successful AutoCost, the
 * package's SuccessPayments are published through AssociatedPayments for bound views.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.PaymentModule.Implementations;

namespace PeltaLin.PaymentModule
{
    public class PeltaLinPayCouponPaymentViewModel : AutoCostPaymentViewModel
    {
        private PeltaLinPayCouponPackage peltaLinPayCouponPackage;

        private List<PeltaLin.Domain.Services.IPayment> _associatedPayments;

        private readonly IPayment peltaLinThridCouponPayment = new RecordPayment(-201, "代金券".Localize("PeltaLin.PaymentModule"), "代金券")
        {
            PayMethodType = PayMethodType.Voucher
        };

        public PeltaLinPayCouponPaymentViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context,
                                               PeltaLin.Domain.Services.IPayment payment)
            : base(pageViewModel, context, payment)
        {
            // This field is null when the payment is not a PeltaLinPayCouponPackage. SetPayments
            // and AutoCost use the field without a null check, so they need that type.
            peltaLinPayCouponPackage = Payment as PeltaLinPayCouponPackage;
        }

        public void SetPayments(IEnumerable<IPayment> payments, out List<IPayment> newPayments)
        {
            // A null code list from the repository is treated as empty, so every payment then goes
            // to newPayments and only the voucher record reaches the package.
            var peltaLinCouponPayCodes = new HashSet<int>((ObjectsContainer.GetObject<ICouponRepository>(false).GetPayCodesForPayCoupons() ?? new List<int>()));
            var currentPayments = payments == null ? new List<IPayment>() : payments.ToList();
            var associatedPayments = new List<IPayment>();
            newPayments = new List<IPayment>();
            foreach (var payment in currentPayments)
            {
                if (peltaLinCouponPayCodes.Contains(payment.GetPaymentCode()))
                {
                    associatedPayments.Add(payment);
                }
                else
                {
                    newPayments.Add(payment);
                }
            }
            // Example: coupon codes {1,2,3} and payments coded 1 and 5 give associated [1] and
            // newPayments [5]. Codes 2 and 3 are then looked up, and each payment returned is
            // appended unless its code is already in the associated list.
            foreach(var payment in GetDisabledCouponIncomePayments(peltaLinCouponPayCodes,currentPayments))
            {
                if (!associatedPayments.Any(o=>o.GetPaymentCode()==payment.GetPaymentCode()))
                {
                    associatedPayments.Add(payment);    
                }
            }
            // The voucher record is appended on every call, after all matched and looked-up
            // payments.
            associatedPayments.Add(peltaLinThridCouponPayment);
            peltaLinPayCouponPackage.SetCurrentPackagePayment(associatedPayments);
        }

        private IEnumerable<IPayment> GetDisabledCouponIncomePayments(HashSet<int> codes,List<IPayment> currentPayments)
        {
            var couponCodes = codes.Where(code => !currentPayments.Any(payment => payment.GetPaymentCode() == code)).ToList();
            if (!couponCodes.Any())
            {
                return new List<IPayment>();
            }
            var instance = new PaymentServices();
            return instance.GetCouponIncomePayments(this.PaymentPageViewModel.Entrance, couponCodes);
        }

        public PeltaLinPayCouponPackage PeltaLinPayCouponPackage
        {
            get { return peltaLinPayCouponPackage; }
            private set { peltaLinPayCouponPackage = value; }
        }

        public List<IPayment> AssociatedPayments
        {
            get { return _associatedPayments; }
            set
            {
                _associatedPayments = value;
                RaiseNotifyPropertyChanged("AssociatedPayments");
            }
        }

        public override bool AutoCost()
        {
            if (base.AutoCost())
            {
                AssociatedPayments = peltaLinPayCouponPackage.SuccessPayments?.ToList() ?? new List<IPayment>();
                RaiseNotifyPropertyChanged("AssociatedPayments");
                return true;
            }
            return false;
        }
    }
}
