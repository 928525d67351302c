using System;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.PaymentModule.Implementations;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.ViewModel.FastScanCouponCode
{
    /// <summary>
    /// One coupon kind of the fast coupon scan (a tab of FastScanCouponCodeViewModel: aggregate, PeltaLin,
    /// ObbeVan, one per third-party coupon pay switch): the scan handler mapped under its key checks a code
    /// (BeforeScan) and consumes it (OnScan) with the quantity chosen. Held in no part: written from
    /// FastScanCouponCodeViewModel and AggregateConsumptionCouponTypeItemViewModel, which derive it.
    /// </summary>
    public class CouponTypeItemViewModel : Bindable
    {
        private readonly Action<CouponTypeItemViewModel> selected;
        private IFastCouponScan fastCouponScan;
        private bool isChecked;
        private bool isCanScan;
        private int maxConsume;
        private string couponName;
        private int quantity;

        public CouponTypeItemViewModel(string name, string fastCouponScanKey, Action<CouponTypeItemViewModel> selected,
            bool useFastConsume, bool enableCouponRecovery, IFastCouponScanProvider fastCouponScanProvider = null)
        {
            Name = name;
            ScanKey = fastCouponScanKey;
            this.selected = selected;
            UseFastConsume = useFastConsume;
            EnableCouponRecovery = enableCouponRecovery;
            FastCouponScanProvider = fastCouponScanProvider;
        }

        public string Name { get; }

        /// <summary>The key its scan handler is mapped under.</summary>
        public string ScanKey { get; }

        public bool UseFastConsume { get; }

        public bool EnableCouponRecovery { get; }

        public IFastCouponScanProvider FastCouponScanProvider { get; }

        /// <summary>The tab chosen: checking it makes it the scan's coupon kind.</summary>
        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                RaiseNotifyPropertyChanged("IsChecked");
                if (value)
                {
                    selected?.Invoke(this);
                }
            }
        }

        /// <summary>Whether the checked code may still be consumed in a quantity of the cashier's choice.</summary>
        public bool IsCanScan
        {
            get { return isCanScan; }
            set { isCanScan = value; RaiseNotifyPropertyChanged("IsCanScan"); }
        }

        /// <summary>How many uses the checked code has.</summary>
        public int MaxConsume
        {
            get { return maxConsume; }
            set { maxConsume = value; RaiseNotifyPropertyChanged("MaxConsume"); }
        }

        public string CouponName
        {
            get { return couponName; }
            set { couponName = value; RaiseNotifyPropertyChanged("CouponName"); }
        }

        /// <summary>The uses to consume (1 to MaxConsume).</summary>
        public int Quantity
        {
            get { return quantity; }
            set { quantity = value; RaiseNotifyPropertyChanged("Quantity"); }
        }

        /// <summary>
        /// The handler of the kind, kept for the item's OnScan (the aggregate handler remembers which handler its
        /// BeforeScan chose): the provider's, else the one mapped under the key.
        /// </summary>
        protected IFastCouponScan GetFastCouponScan()
        {
            if (fastCouponScan == null)
            {
                fastCouponScan = FastCouponScanProvider != null
                    ? FastCouponScanProvider.GetFastCouponScan(ScanKey)
                    : InstanceFactory.Current.GetInstance<IFastCouponScan>(ScanKey, true);
            }
            return fastCouponScan;
        }

        /// <summary>
        /// True when the quantity needs no choosing by the cashier: the setting 券扫码下单手动选择数量
        /// (CouponUserFastConsumeForQuantity) is off, so a code of one use is consumed as it is checked.
        /// </summary>
        protected internal bool GetIsEditQuantity()
        {
            return !InstanceFactory.Current.GetInstance<ISystemSettingRepository>().EqualsValue(SystemSettingKey.CouponUserFastConsumeForQuantity, "1", "0");
        }

        /// <summary>
        /// Checks the code with the kind's handler (its name and uses shown); a code of one use is consumed at
        /// once when the quantity needs no choosing. False with the reason when the code is refused.
        /// </summary>
        public virtual bool BeforeScan(BaseWindowOwner owner, string code, out string msg)
        {
            code = code?.Replace(" ", "");
            var scan = GetFastCouponScan();
            if (scan == null)
            {
                msg = "未找到处理器实现！".Localize();
                return false;
            }
            scan.UseFastConsume = UseFastConsume;
            scan.SetCouponRecoveryEnabled(EnableCouponRecovery);
            int count;
            string name;
            if (!scan.BeforeScan(code, out name, out count, out msg))
            {
                IsCanScan = false;
                return false;
            }
            IsCanScan = count != 1;
            MaxConsume = count;
            CouponName = name;
            Quantity = InstanceFactory.Current.GetInstance<ISystemSettingRepository>().EqualsValue(SystemSettingKey.UsePeltaLinCardConsumeNumberType, "1", "1") ? count : 1;
            if (count == 1 && GetIsEditQuantity())
            {
                return scan.OnScan(owner, code, 1, out msg);
            }
            return true;
        }

        /// <summary>Consumes the checked code in the chosen quantity.</summary>
        public bool OnScan(BaseWindowOwner owner, string code, out string msg)
        {
            return GetFastCouponScan().OnScan(owner, code?.Replace(" ", ""), Quantity, out msg);
        }
    }

    /// <summary>
    /// The tab of one third-party coupon pay switch: its coupons are checked and consumed by the cart's
    /// third-party coupon scan ("thirdCoupon"), told the switch and the switch's coupon payment first, as the
    /// aggregate scan tells it (AggregateConsumptionFastCouponScan).
    /// </summary>
    public class CouponPaySwitchTypeItemViewModel : CouponTypeItemViewModel
    {
        public const string FastCouponScanKey = "thirdCoupon";

        public CouponPaySwitchTypeItemViewModel(CouponPaySwitch couponPaySwitch, Action<CouponTypeItemViewModel> selected,
            bool useFastConsume, bool enableCouponRecovery, IFastCouponScanProvider fastCouponScanProvider = null)
            : base(couponPaySwitch.ShowName, FastCouponScanKey, selected, useFastConsume, enableCouponRecovery, fastCouponScanProvider)
        {
            CouponPaySwitch = couponPaySwitch;
        }

        public CouponPaySwitch CouponPaySwitch { get; }

        public override bool BeforeScan(BaseWindowOwner owner, string code, out string msg)
        {
            var thirdCouponScan = GetFastCouponScan() as IFastThirdCouponScan;
            if (thirdCouponScan != null)
            {
                thirdCouponScan.Init(CouponPaySwitch, new CommonCouponPaymentV2(CouponPaySwitch.PaymethodCode, CouponPaySwitch.ShowName, CouponPaySwitch.PaymethodCode.ToString()));
            }
            return base.BeforeScan(owner, code, out msg);
        }
    }
}
