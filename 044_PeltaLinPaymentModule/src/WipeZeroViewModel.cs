/*
 * Keeps the payment page's wipe-zero choice and the deduction amount that goes with it. There are
 * six selection flags: ten yuan, yuan, jiao, fen, auto and none. All of them are changed through
 * SetWipeZeroMode, where a null mode stands for auto, and the flag setters only route into it.
 * CaculateWipeZero fills the candidate amount for each level from the order amount, InitData
 * decides which manual levels are offered, and OnConfirmOperate commits the choice to the shared
 * payment context and then takes DeductionAmount back from Context.WipeZero. OnSelect saves the
 * current mode so that OnCancelOperate can restore it.
 */
using System;

using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.PaymentModule.Models;

namespace PeltaLin.PaymentModule
{
    public class WipeZeroViewModel : OrderDiscountOperateViewModel
    {
        bool _manualBalanceWipeHalveMode = false;
        /// <summary>
        /// Read from the user options in InitData. When it is true, InitData leaves the discount
        /// not effected.
        /// </summary>
        bool _autoBalanceWipeHalveMode = false;

        bool _isWipeZeroNone = false;
        public bool IsWipeZeroNone
        {
            get { return _isWipeZeroNone; }
            set
            {
                // The assigned value itself is not used. Any value that differs from the current
                // flag selects None, so a flag is only ever replaced by another mode, never
                // cleared on its own.
                if (value == _isWipeZeroNone)
                {
                    return;
                }
                SetWipeZeroMode(WipeZeroMode.None);
            }
        }

        bool _enableWipeZeroAuto = false;
        public bool EnableWipeZeroAuto
        {
            get { return _enableWipeZeroAuto; }
            set
            {
                _enableWipeZeroAuto = value;

                RaiseNotifyPropertyChanged("EnableWipeZeroAuto");
            }
        }

        bool _isWipeZeroAuto = false;
        public bool IsWipeZeroAuto
        {
            get { return _isWipeZeroAuto; }
            set
            {
                if (value == _isWipeZeroAuto)
                {
                    return;
                }
                // Null is how SetWipeZeroMode represents auto, so a change request here selects
                // auto.
                SetWipeZeroMode(null);
            }
        }

        /// <summary>
        /// Filled by CaculateWipeZero from the order amount and the context's mode, and used as the
        /// deduction while auto is selected.
        /// </summary>
        private decimal _wipeZeroAuto;

        public decimal WipeZeroAuto
        {
            get { return _wipeZeroAuto; }
            set { _wipeZeroAuto = value;RaiseNotifyPropertyChanged("WipeZeroAuto"); }
        }
	

        /// <summary>
        /// The Enable flags say which manual levels are offered. InitData sets them from the user
        /// options, and SetManualWipeZero counts them to pick a single mode.
        /// </summary>
        bool _enableWipeZeroTenYuan = false;
        public bool EnableWipeZeroTenYuan
        {
            get
            {
                return _enableWipeZeroTenYuan;
            }
            set
            {
                _enableWipeZeroTenYuan = value;

                RaiseNotifyPropertyChanged("EnableWipeZeroTenYuan");
            }
        }

        bool _isWipeZeroTenYuan = false;
        public bool IsWipeZeroTenYuan
        {
            get { return _isWipeZeroTenYuan; }
            set
            {
                if (value == _isWipeZeroTenYuan)
                {
                    return;
                }
                SetWipeZeroMode(WipeZeroMode.WipeZeroTenYuan);
            }
        }
        
        /// <summary>
        /// The ten-yuan, yuan, jiao and fen amounts are recomputed by CaculateWipeZero and read by
        /// SetWipeZeroMode. A mode chosen before any calculation takes whatever was last stored
        /// here, which is zero at first.
        /// </summary>
        private decimal _wipeZeroTenYuan;

        public decimal WipeZeroTenYuan
        {
            get { return _wipeZeroTenYuan; }
            set { _wipeZeroTenYuan = value;RaiseNotifyPropertyChanged("WipeZeroTenYuan"); }
        }

        bool _enableWipeZeroYuan = false;
        public bool EnableWipeZeroYuan
        {
            get
            {
                return _enableWipeZeroYuan;
            }
            set
            {
                _enableWipeZeroYuan = value;

                RaiseNotifyPropertyChanged("EnableWipeZeroYuan");
            }
        }

        bool _isWipeZeroYuan = false;
        public bool IsWipeZeroYuan
        {
            get { return _isWipeZeroYuan; }
            set
            {
                if (value == _isWipeZeroYuan)
                {
                    return;
                }
                SetWipeZeroMode(WipeZeroMode.WipeZeroYuan);
            }
        }

        private decimal _wipeZeroYuan;

        public decimal WipeZeroYuan
        {
            get { return _wipeZeroYuan; }
            set { _wipeZeroYuan = value;RaiseNotifyPropertyChanged("WipeZeroYuan"); }
        }

        bool _enableWipeZeroJiao = false;
        public bool EnableWipeZeroJiao
        {
            get { return _enableWipeZeroJiao; }
            set
            {
                _enableWipeZeroJiao = value;

                RaiseNotifyPropertyChanged("EnableWipeZeroJiao");
            }
        }

        bool _isWipeZeroJiao = false;
        public bool IsWipeZeroJiao
        {
            get { return _isWipeZeroJiao; }
            set
            {
                if (value == _isWipeZeroJiao)
                {
                    return;
                }
                SetWipeZeroMode(WipeZeroMode.WipeZeroJiao);
            }
        }

        private decimal _wipeZeroJiao;

        public decimal WipeZeroJiao
        {
            get { return _wipeZeroJiao; }
            set { _wipeZeroJiao = value;RaiseNotifyPropertyChanged("WipeZeroJiao"); }
        }

        bool _enableWipeZeroFen = false;
        public bool EnableWipeZeroFen
        {
            get { return _enableWipeZeroFen; }
            set
            {
                _enableWipeZeroFen = value;

                RaiseNotifyPropertyChanged("EnableWipeZeroFen");
            }
        }

        bool _isWipeZeroFen = false;
        public bool IsWipeZeroFen
        {
            get { return _isWipeZeroFen; }
            set
            {
                if (value == _isWipeZeroFen)
                {
                    return;
                }
                SetWipeZeroMode(WipeZeroMode.WipeZeroFen);
            }
        }

        private decimal _wipeZeroFen;

        public decimal WipeZeroFen
        {
            get { return _wipeZeroFen; }
            set { _wipeZeroFen = value;RaiseNotifyPropertyChanged("WipeZeroFen"); }
        }

        /// <summary>
        /// False only after None is chosen. Each other listed mode, and auto, set it to true.
        /// </summary>
        private bool enableWipeZero;

        public bool EnableWipeZero
        {
            get { return enableWipeZero; }
            set { enableWipeZero = value;RaiseNotifyPropertyChanged("EnableWipeZero"); }
        }
        
        /// <summary>
        /// Null means auto. SetWipeZeroMode writes this field directly and raises the Mode
        /// notification itself.
        /// </summary>
        WipeZeroMode? _mode;
        /// <summary>
        /// Captured in OnSelect and handed back to SetWipeZeroMode by OnCancelOperate, so a
        /// cancelled edit returns to the earlier mode, including auto.
        /// </summary>
        private WipeZeroMode? _backupMode;

        public WipeZeroMode? Mode
        {
            get { return _mode; }
            set { _mode = value;RaiseNotifyPropertyChanged("Mode"); }
        }

        internal WipeZeroViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context)
            : base(pageViewModel, context)
        {
            // The flag starts false, so this always runs SetWipeZeroMode(null) and puts the model
            // in auto first. At this point WipeZeroAuto is still zero, so the deduction is zero
            // until the context's saved manual mode is applied below; if that mode is null, auto
            // stays.
            IsWipeZeroAuto = true;

            var manualMode = context.GetManualWipeZeroMode();
            SetWipeZeroMode(manualMode);
        }

        /// <summary>
        /// Recomputed from a system setting on every SetWipeZeroMode call. Confirm copies it into
        /// IsEffected.
        /// </summary>
        public bool ShowInDiscountList { get; set; }

        /// <summary>
        /// Stores the candidate amount for every level from the same order amount, so switching
        /// modes later needs no recalculation. It then refreshes the deduction for the selected
        /// manual level.
        /// </summary>
        public void CaculateWipeZero(decimal orderAmount)
        {
            WipeZeroTenYuan = PeltaLinMath.GetTruncateTenYuan(orderAmount);
            WipeZeroYuan = PeltaLinMath.GetTruncateYuan(orderAmount);
            WipeZeroJiao = PeltaLinMath.GetTruncateJiao(orderAmount);
            WipeZeroFen = PeltaLinMath.GetTruncateFen(orderAmount);

            // SetWipeZeroMode leaves at most one manual flag true, so the order of these checks
            // does not change the result. With auto or None selected, DeductionAmount is left as
            // it was.
            if (IsWipeZeroFen)
            {
                DeductionAmount = PeltaLinMath.GetTruncateFen(orderAmount);
            }
            else if (IsWipeZeroJiao)
            {
                DeductionAmount = PeltaLinMath.GetTruncateJiao(orderAmount);
            }
            else if (IsWipeZeroYuan)
            {
                DeductionAmount = PeltaLinMath.GetTruncateYuan(orderAmount);
            }
            else if (IsWipeZeroTenYuan)
            {
                DeductionAmount = PeltaLinMath.GetTruncateTenYuan(orderAmount);
            }

            // The auto amount follows the mode that the context reports, not the local selection.
            var upstreamMode = Context.GetWipeZeroMode();
            WipeZeroAuto = PeltaLinMath.GetWipeZero(orderAmount, upstreamMode);
        }

        void SetWipeZeroMode(WipeZeroMode? wipeZeroMode)
        {
            // The system setting is re-read on every mode change, so ShowInDiscountList always
            // reflects its current value.
            var systemSettingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
            ShowInDiscountList = systemSettingRepository.EqualsValue(SystemSettingKey.X20180313, "0", "0");
            if (wipeZeroMode != null)
            {
                switch (wipeZeroMode.Value)
                {
                    case WipeZeroMode.None:
                        // None clears every flag, zeroes the deduction and turns EnableWipeZero
                        // off.
                        _isWipeZeroTenYuan = false;
                        _isWipeZeroYuan = false;
                        _isWipeZeroJiao = false;
                        _isWipeZeroFen = false;
                        _isWipeZeroAuto = false;
                        _isWipeZeroNone = true;
                        DeductionAmount = 0;
                        EnableWipeZero = false;
                        break;
                    case WipeZeroMode.WipeZeroFen:
                        // Each manual case clears the other five flags and then takes its
                        // deduction from the matching precomputed amount.
                        _isWipeZeroTenYuan = _isWipeZeroYuan = _isWipeZeroJiao = _isWipeZeroAuto = _isWipeZeroNone = false;
                        _isWipeZeroFen = true;
                        DeductionAmount = WipeZeroFen;
                        EnableWipeZero = true;
                        break;
                    case WipeZeroMode.WipeZeroJiao:
                        _isWipeZeroTenYuan = _isWipeZeroYuan = _isWipeZeroFen = _isWipeZeroAuto = _isWipeZeroNone = false;
                        _isWipeZeroJiao = true;
                        DeductionAmount = WipeZeroJiao;
                        EnableWipeZero = true;
                        break;
                    case WipeZeroMode.WipeZeroYuan:
                        _isWipeZeroTenYuan = _isWipeZeroJiao = _isWipeZeroFen = _isWipeZeroAuto = _isWipeZeroNone = false;
                        _isWipeZeroYuan = true;
                        DeductionAmount = WipeZeroYuan;
                        EnableWipeZero = true;
                        break;
                    case WipeZeroMode.WipeZeroTenYuan:
                        _isWipeZeroYuan = _isWipeZeroJiao = _isWipeZeroFen = _isWipeZeroAuto = _isWipeZeroNone = false;
                        _isWipeZeroTenYuan = true;
                        DeductionAmount = WipeZeroTenYuan;
                        EnableWipeZero = true;
                        break;
                    // An unlisted value leaves the flags and DeductionAmount unchanged, but it is
                    // still stored in _mode below.
                    default:
                        break;
                }
            }
            else
            {
                // The null branch is auto. It uses the amount CaculateWipeZero last stored in
                // WipeZeroAuto.
                _isWipeZeroTenYuan = _isWipeZeroYuan = _isWipeZeroJiao = _isWipeZeroFen = _isWipeZeroNone = false;
                _isWipeZeroAuto = true;
                DeductionAmount = WipeZeroAuto;
                EnableWipeZero = true;
            }

            // The backing fields are written directly so the property setters do not call back
            // into this method. The notifications below then refresh all six bound flags and Mode
            // together.
            _mode = wipeZeroMode;

            RaiseNotifyPropertyChanged("Mode");
            RaiseNotifyPropertyChanged("IsWipeZeroFen");
            RaiseNotifyPropertyChanged("IsWipeZeroJiao");
            RaiseNotifyPropertyChanged("IsWipeZeroYuan");
            RaiseNotifyPropertyChanged("IsWipeZeroTenYuan");
            RaiseNotifyPropertyChanged("IsWipeZeroAuto");
            RaiseNotifyPropertyChanged("IsWipeZeroNone");
        }

        protected override bool OnSelect()
        {
            // Remembers the mode in effect when the operation opens, for OnCancelOperate.
            _backupMode = _mode;
            return base.OnSelect();
        }

        protected override bool OnCancelOperate()
        {
            SetWipeZeroMode(_backupMode);
            return base.OnCancelOperate();
        }

        protected override bool OnConfirmOperate()
        {
            string resson;
            // The context can refuse the mode. In that case its reason is shown and the operation
            // stays open, because false is returned.
            if (!Context.SetManualWipeZeroMode(Mode, out resson))
            {
                Controller.ShowMessage(resson);
                return false;
            }

            var builder = LogBuilder.Create(PaymentPageViewModel.OrderSn)
                .IsPaymentMode()
                .AddUIBehavior(this.GetType().Name, "SetManualWipeZeroMode");
            if (Mode != null)
            {
                // For a manual mode, the enum value is logged as an integer.
                builder.AddMessage(string.Format("设置手动抹零模式：{0}", (int)Mode.Value));
            }
            else
            {
                // For auto, the logged number is the mode the context resolves, cast to int.
                var mode = Context.GetWipeZeroMode();
                builder.AddMessage(string.Format("设置自动抹零模式：{0}", (int)mode));
            }

            Logger.Info(builder);

            // The context's computed amount replaces whatever SetWipeZeroMode put in
            // DeductionAmount, so the shown deduction matches what the context will apply.
            DeductionAmount = Context.WipeZero;

            return true;
        }

        public override void RefreshDiscount()
        {
            var systemSettingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
            // The deduction is always resynced from the context, even when the model is not added
            // to the list.
            DeductionAmount = Context.WipeZero;

            // The Contains check stops repeated refreshes from adding this model twice. IsEffected
            // is set to true only here, when the model is added.
            if (systemSettingRepository.EqualsValue(SystemSettingKey.X20180313, "0", "0") &&
                !PaymentPageViewModel.Discounts.Contains(this))
            {
                PaymentPageViewModel.Discounts.Add(this);

                IsEffected = true;
                return;
            }
        }

        public override bool Confirm()
        {
            // IsEffected is taken from ShowInDiscountList, which was fixed by the last
            // SetWipeZeroMode call, not from the result of OnConfirm.
            bool result = OnConfirm();

            IsEffected = ShowInDiscountList;
            
            return result;
        }

        internal override void InitData()
        {
            
            // Reads the user options that decide which manual levels are offered.
            var repository = InstanceFactory.Current.GetInstance<IUserOptionRepository>();
            var userOptionExt = repository.GetUserOptionExtInfo();

            if (userOptionExt != null)
            {
                if (userOptionExt.manualBalanceWipeMode != null)
                {
                    EnableWipeZeroFen = userOptionExt.manualBalanceWipeMode.EnableWipeZeroFen();
                    EnableWipeZeroJiao = userOptionExt.manualBalanceWipeMode.EnableWipeZeroJiao();
                    EnableWipeZeroYuan = userOptionExt.manualBalanceWipeMode.EnableWipeZeroYuan();
                    EnableWipeZeroTenYuan = userOptionExt.manualBalanceWipeMode.EnableWipeZeroTenYuan();
                }
                else
                {
                    // When the options have no manual mode entry, only jiao is offered; the same
                    // default applies when there are no options at all.
                    EnableWipeZeroJiao = true;
                }

                _manualBalanceWipeHalveMode = userOptionExt.GetManualBalanceWipeHalveMode();
                _autoBalanceWipeHalveMode = userOptionExt.GetAutoBalanceWipeHalveMode();
            }
            else
            {
                EnableWipeZeroJiao = true;
            }

            var mode = Context.GetWipeZeroMode();
            // Auto is offered unless the context reports None.
            EnableWipeZeroAuto = mode != WipeZeroMode.None;
            
            // With the auto halve mode on, the discount starts as not effected.
            IsEffected = !_autoBalanceWipeHalveMode;
        }

        /// <summary>
        /// Applies a manual mode only when the user options enable exactly one level. It then
        /// selects that level, confirms it and refreshes the page's discounts and payments.
        /// </summary>
        internal bool SetManualWipeZero()
        {
            WipeZeroMode? mode = null;
            int numCount = 0;
            if (EnableWipeZeroFen)
            {
                mode = WipeZeroMode.WipeZeroFen;
                numCount++;
            }

            if (EnableWipeZeroJiao)
            {
                mode = WipeZeroMode.WipeZeroJiao;
                numCount++;
            }

            if (EnableWipeZeroYuan)
            {
                mode = WipeZeroMode.WipeZeroYuan;
                numCount++;
            }

            if (EnableWipeZeroTenYuan)
            {
                mode = WipeZeroMode.WipeZeroTenYuan;
                numCount++;
            }

            // For example, with only jiao enabled, numCount is 1 and mode is WipeZeroJiao. With
            // fen and yuan both enabled, numCount is 2, so false is returned and nothing changes;
            // with none enabled, numCount is 0 and the result is the same.
            if (numCount > 1 || numCount ==0)
            {
                return false;
            }

            this.SetWipeZeroMode(mode);

            // Confirm also updates IsEffected from ShowInDiscountList.
            this.Confirm();

            // Recalculates the whole page so the new deduction is applied.
            this.PaymentPageViewModel.RefreshOrderDiscountAndPayments(null);

            return true;
        }

        internal void DisableDiscount(cn.dalrerio.peltalin.checkout.vo.DiscountDisplayItem discountDisplayItem)
        {
            // A null item is ignored.
            if (discountDisplayItem == null)
            {
                return;
            }

            // 检查是不是抹零
            if (discountDisplayItem.IsWipeZero() == false)
            {
                return;
            }

            // This selects None, so the deduction becomes zero. If None is already selected the
            // setter returns early, but Confirm still runs.
            IsWipeZeroNone = true;
            this.Confirm();
        }
    }
}
