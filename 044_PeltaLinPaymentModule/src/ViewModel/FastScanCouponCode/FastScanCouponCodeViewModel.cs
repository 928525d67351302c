/*
 * Builds the list of coupon types a cashier can pick from when scanning a coupon code, and runs
 * the pre-scan step for the aggregate redemption type. LoadCouponTypes creates three fixed type
 * items plus one per coupon pay switch and gives each the same selection callback. It then
 * publishes the list and checks its first entry. Each item passes the fast-consume flag, the
 * coupon-recovery flag and the optional scan provider to its base class. Before a scan, the
 * aggregate item gets its handler, gives it the switches and provider, and asks how many
 * redemptions the code allows. It then updates its bound properties and redeems at once when only
 * one is allowed.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System.Linq;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.ViewModel.FastScanCouponCode
{
    public class FastScanCouponCodeViewModel: Bindable


    {
        /// <summary>
        /// Setting this raises a change notification, so assign a new list rather than editing the
        /// current one.
        /// </summary>
        public IEnumerable<CouponTypeItemViewModel> CouponTypeItems
        {
            get { return this.couponTypeItems; }
            set
            {
                this.couponTypeItems = value;
                this.RaiseNotifyPropertyChanged("CouponTypeItems");
            }
        }

        public CouponTypeItemViewModel SelectCouponTypeItem
        {
            get { return this.selectCouponTypeItem; }
            set
            {
                this.selectCouponTypeItem = value;
                this.RaiseNotifyPropertyChanged("SelectCouponTypeItem");
            }
        }

        /// <summary>
        /// Every item gets this method as its callback, and calling it makes that item the selected
        /// one.
        /// </summary>
        private void SetCouponTypeItemViewModel(CouponTypeItemViewModel itemViewModel)
        {
            this.SelectCouponTypeItem = itemViewModel;
        }

        /// <summary>
        /// When fastCouponScanProvider is null, the handler lookup goes through InstanceFactory
        /// instead of the provider. Both flags are passed unchanged to every item.
        /// </summary>
        public void LoadCouponTypes(bool useFastConsume,  
            bool enableCouponRecovery, 
            IFastCouponScanProvider fastCouponScanProvider = null)
        {
            var aggregateConsumption = new AggregateConsumptionCouponTypeItemViewModel(this.SetCouponTypeItemViewModel, useFastConsume, enableCouponRecovery, fastCouponScanProvider);
            var peltalinCoupon = new PeltaLinCouponTypeItemViewModel(this.SetCouponTypeItemViewModel, useFastConsume, enableCouponRecovery, fastCouponScanProvider);
            var obbevanCoupon = new ObbeVanCouponTypeItemViewModel(this.SetCouponTypeItemViewModel, useFastConsume, enableCouponRecovery, fastCouponScanProvider);
            // These three items always come first, in this order, so the aggregate item is the one
            // checked by default.
            var list = new List<CouponTypeItemViewModel> {aggregateConsumption, peltalinCoupon , obbevanCoupon};
            
            // This lookup only decides whether switch-based items are added; the handler itself is
            // not used further here.
            var fastCouponScan = (fastCouponScanProvider == null
                ? InstanceFactory.Current.GetInstance<IFastCouponScan>("thirdCoupon")
                : fastCouponScanProvider.GetFastCouponScan("thirdCoupon"));

            if (fastCouponScan != null)
            {
                var paymentRepository = InstanceFactory.Current.GetInstance<IPaymentRepository>();
                // The null-conditional chain leaves couponPaySwitches null if the repository or
                // its result is missing, and then no switch items are added. For example, switches
                // with PaySubNumber 1, 2 and 3 keep 1 and 3, giving five items in all.
                var couponPaySwitches = paymentRepository?.GetAllCommonCouponPay(false)?.Where(o => o.PaySubNumber != 2)?.ToList();

                if (couponPaySwitches != null)
                {
                    // The aggregate item gets the same filtered switches, and its BeforeScan later
                    // passes them to its handler's Init. If this line is not reached, the property
                    // stays null.
                    aggregateConsumption.CouponPaySwitches = couponPaySwitches;

                    foreach (var item in couponPaySwitches)
                    {
                        list.Add(new CouponPaySwitchTypeItemViewModel(item, this.SetCouponTypeItemViewModel, useFastConsume, enableCouponRecovery, fastCouponScanProvider));
                    }
                }
            }

            this.CouponTypeItems = list;

            // An empty list is not possible here because of the three fixed items, but the null
            // check keeps this safe if that changes.
            var typeItem = this.CouponTypeItems?.FirstOrDefault();
            if(typeItem != null)
                typeItem.IsChecked = true;
        }

        private IEnumerable<CouponTypeItemViewModel> couponTypeItems;
        private CouponTypeItemViewModel selectCouponTypeItem;

        public FastScanCouponCodeViewModel()
        {
        }
    }

    public class AggregateConsumptionCouponTypeItemViewModel : CouponTypeItemViewModel
    {
        public const string FastCouponScanKey = "AggregateConsumption";
        public IEnumerable<CouponPaySwitch> CouponPaySwitches { get; set; }

        public AggregateConsumptionCouponTypeItemViewModel(Action<CouponTypeItemViewModel> action,
            bool useFastConsume,
            bool enableCouponRecovery,
            IFastCouponScanProvider fastCouponScanProvider = null)
            : base("聚合券核销".Localize(), FastCouponScanKey, action, useFastConsume, enableCouponRecovery, fastCouponScanProvider)
        {

        }

        /// <summary>
        /// Returns true when the code may go on to be scanned. It returns false with msg set when
        /// no handler is found or the handler has the wrong type. If the handler's own check fails,
        /// msg holds the handler's reason.
        /// </summary>
        public override bool BeforeScan(BaseWindowOwner owner, string code, out string msg)
        {
            msg = string.Empty;
            try
            {
                //扫一扫、核销券码时，自动去除空格，避免由于原有的空格导致查不到结果的情况
                if (!string.IsNullOrEmpty(code))
                {
                    // Only the local copy is cleaned, and that cleaned code is what goes to both
                    // BeforeScan and OnScan.
                    code = code.Replace(" ", "");
                }

                var fastCouponScan = GetFastCouponScan();
                if (fastCouponScan == null)
                {
                    msg = "未找到处理器实现！".Localize();
                    return false;
                }

                fastCouponScan.UseFastConsume = this.UseFastConsume;
                fastCouponScan.SetCouponRecoveryEnabled(this.EnableCouponRecovery);

                // The handler must be the aggregate type, because only that type accepts the
                // switches through Init.
                if (!(fastCouponScan is AggregateConsumptionFastCouponScan aggregateConsumptionFastCouponScan))
                {
                    msg = "聚合核销处理器配置不正确！".Localize();
                    return false;
                }

                aggregateConsumptionFastCouponScan.Init(this.CouponPaySwitches, this.FastCouponScanProvider);

                int count = 0;

                if (fastCouponScan.BeforeScan(code, out string name, out count, out msg))
                {
                    // These properties are bound to the UI, so they are set through
                    // PeltalinApplication.Invoke.
                    PeltalinApplication.Invoke(() =>
                    {
                        // For example, a count of 1 disables further scanning and caps consumption
                        // at 1. A count of 3 allows scanning with a maximum of 3.
                        this.IsCanScan = count != 1;
                        this.MaxConsume = count;
                        this.CouponName = name;

                        // When the setting compares equal to "1", the quantity defaults to the
                        // full allowed count; otherwise it starts at 1.
                        if (InstanceFactory.Current.GetInstance<ISystemSettingRepository>().EqualsValue(SystemSettingKey.UsePeltaLinCardConsumeNumberType,
                            "1",
                            "1"))
                        {
                            this.Quantity = count;
                        }
                        else
                        {
                            this.Quantity = 1;
                        }
                        
                    });


                    // A single allowed redemption is consumed right away with quantity 1, and
                    // OnScan's result becomes the return value.
                    if (count == 1 
                        && this.GetIsEditQuantity())//只有一个核销码 可以直接核销
                        return fastCouponScan.OnScan(owner,code,1,out msg);

                    return true;
                }


                // This point is reached only when the handler's pre-check fails, so scanning is
                // turned off.
                this.IsCanScan = false;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and the method returns false, with msg left as it was when
                // the exception was thrown.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return false;
        }
    }


    public class PeltaLinCouponTypeItemViewModel : CouponTypeItemViewModel
    {
        public const string FastCouponScanKey = "pospalcoupon";
        public static readonly string PeltaLinCouponName = "银豹券".Localize();
        public PeltaLinCouponTypeItemViewModel(Action<CouponTypeItemViewModel> action,
            bool useFastConsume,
            bool enableCouponRecovery,
            IFastCouponScanProvider fastCouponScanProvider = null)
            :base(PeltaLinCouponName,FastCouponScanKey,action, useFastConsume, enableCouponRecovery, fastCouponScanProvider)
        {
        }
    }
    
    public class ObbeVanCouponTypeItemViewModel : CouponTypeItemViewModel
    {
        /// <summary>
        /// This key is the same as the PeltaLin item's key, so both types look up their handler
        /// with the same string and differ only in display name.
        /// </summary>
        public const string FastCouponScanKey = "pospalcoupon";
        public static readonly string ObbeVanCouponName = "抖音券".Localize();
        public ObbeVanCouponTypeItemViewModel(Action<CouponTypeItemViewModel> action,
            bool useFastConsume,
            bool enableCouponRecovery,
            IFastCouponScanProvider fastCouponScanProvider = null)
            : base(ObbeVanCouponName, FastCouponScanKey, action, useFastConsume, enableCouponRecovery, fastCouponScanProvider)
        {
        }
    }
}
