/*
 * Runs the guider selection step of the payment flow through OrderOperateViewModel's select,
 * confirm, unselect and close hooks. InitData and OnSelect build a fresh set of
 * GuiderItemViewModel rows from the guider repository and mark the ones already held in the
 * payment context. OnConfirm writes every marked row back through Context.SetSaleGuider, and
 * OnUnselect empties the context's list. Guiders is the searchable subset shown on screen, while
 * SelectedGuiders mirrors what was last loaded or confirmed. HasBeenSet is the gate checked before
 * payment proceeds and can remind the cashier when a guider is required.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 导购及员工编辑 viewModel
    /// </summary>
    public class GuiderEditViewModel : OrderOperateViewModel
    {
        private readonly ObservableCollection<GuiderItemViewModel> _guiders = new ObservableCollection<GuiderItemViewModel>();
        private readonly ObservableCollection<GuiderItemViewModel> _selectedGuiders = new ObservableCollection<GuiderItemViewModel>();
        private string _searchKeyword;
        /// <summary>
        /// The full roster for the current session. It is null until InitData or OnSelect runs, and
        /// HasBeenSet, OnConfirm and RefreshGuiderList all read it, so one of those two must run
        /// first.
        /// </summary>
        private IEnumerable<GuiderItemViewModel> _allGuiders;
        /// <summary>
        /// The last keyword applied to Guiders. A null value forces the next refresh to rebuild the
        /// list.
        /// </summary>
        private string _previousKeyword;
        /// <summary>
        /// Set once the cashier has opened this step, so HasBeenSet does not remind again after a
        /// visit.
        /// </summary>
        private bool _userChecked;

        
        public GuiderEditViewModel(PaymentPageViewModel paymentPageViewModel, PaymentCaculateContext context)
            : base(paymentPageViewModel, context)
        {
            // Read-only wrappers over the private collections, so views see every change while
            // only this class can edit them.
            Guiders = new ReadOnlyObservableCollection<GuiderItemViewModel>(_guiders);
            SelectedGuiders = new ReadOnlyObservableCollection<GuiderItemViewModel>(_selectedGuiders);

            SearchGuiderCommand =
                new ActionCommand(
                    () => RefreshGuiderList(SearchKeyword)
                    );
            Caption = "Key_选择导购".Localize("PeltaLin.PaymentModule", "选择导购");
        }

        public ICommand SearchGuiderCommand { get; private set; }

        public string SearchKeyword
        {
            get
            {
                return _searchKeyword;
            }
            set
            {
                _searchKeyword = value;
                this.RaiseNotifyPropertyChanged("SearchKeyword");
            }
        }

        public ReadOnlyObservableCollection<GuiderItemViewModel> Guiders { get; }
        public ReadOnlyObservableCollection<GuiderItemViewModel> SelectedGuiders { get; }

        /// <summary>
        /// Rebuilding the rows discards any unconfirmed marks from an earlier visit. Only guiders
        /// already in the context are preselected here; the cashier's default guider is not.
        /// </summary>
        protected override bool OnSelect()
        {
            _allGuiders = GetAllGuiders();
            LoadingSelectedGuider(_allGuiders, false);
            RefreshGuiderList("");
            _userChecked = true;
            return true;
        }

        public override bool HasBeenSet(out string msg)
        {
            msg = "";
            if (_allGuiders.Any())
            {
                var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
                var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                // For pay, part pay and refund, the reminder is on by default only in the apparel
                // edition. Other editions need the system setting turned on.
                if (PaymentEntrance == PaymentEntrance.Pay 
                    || PaymentEntrance == PaymentEntrance.PartPay 
                    || PaymentEntrance == PaymentEntrance.Refund)
                {
                    var defaultGuiderChecker = PosClientContext.IndustryVersion == IndustryVersion.Apparel ? "1" : "0";
                    if (systemSettingRepository.GetValue(SystemSettingKey.NormalGuiderChecker, defaultGuiderChecker) == "1")
                    {
                        // By precedence, this reads "guiders already in the context, or step
                        // already visited, or Select(false) returned false". Select(false) is
                        // evaluated only when the first two fail, and the reminder runs only when
                        // all three are false.
                        if (!(Context.SaleGuiders != null && Context.SaleGuiders.Count() != 0 || _userChecked || !Select(false)))
                        {
                            // A true answer from the reminder lets the check pass. Otherwise the
                            // visited flag is cleared, so the next check asks again, and false is
                            // returned.
                            if (Controller.RemindCashierToSelectGuider(this))
                            {
                                return true;
                            }
                            _userChecked = false;
                            return false;
                        }
                    }
                }
                else if (PaymentEntrance == PaymentEntrance.ExchargeRefund)
                {
                    if (userConfigRepository.EqualsValue(UserConfigKeys.ExchargeRequiredSelectGuider, "1"))
                    {
                        // For exchange refunds, the user setting makes a guider mandatory. A
                        // missing guider blocks the operation with a message rather than a
                        // reminder.
                        if (Context.SaleGuiders == null || Context.SaleGuiders.Count() == 0)
                        {
                            Controller.ShowMessage("您尚未选择导购员，无法进行充值，请选择导购员后重试。");
                            return false;
                        }
                    }
                }
            }

            // The base check still runs whenever the guider rules pass or do not apply, including
            // when the roster is empty.
            return base.HasBeenSet(out msg);
        }

        /// <summary>
        /// One-guider mode applies only to the petty cash edition with the matching user setting
        /// on. A missing user config repository counts as off.
        /// </summary>
        private bool IsSingleGuiderSelectionEnabled()
        {
            if (PosClientContext.IndustryVersion != IndustryVersion.PettyCash)
            {
                return false;
            }

            var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
            return userConfigRepository != null && userConfigRepository.EqualsValue(UserConfigKeys.IndustryStoredPettyCashSingleGuiderEnabled, "1");
        }

        /// <summary>
        /// A row calls this when it becomes selected, and it clears every other row in the full
        /// roster, including rows hidden by the search filter. Rows call back only when they become
        /// selected, so clearing the others does not trigger further calls.
        /// </summary>
        private void EnsureSingleSelection(GuiderItemViewModel currentItem)
        {
            if (!IsSingleGuiderSelectionEnabled() || _allGuiders == null)
            {
                return;
            }

            foreach (var guider in _allGuiders)
            {
                if (!ReferenceEquals(guider, currentItem))
                {
                    guider.IsSelected = false;
                }
            }
        }

        internal override void InitData()
        {
            _allGuiders = GetAllGuiders();
            // The cashier's default guider is considered only when the context has no guiders yet,
            // so an existing choice is not extended. If anything ends up marked, it is confirmed
            // at once, so the context holds it without the cashier opening the step.
            var hasSelected = LoadingSelectedGuider(_allGuiders, !(Context.SaleGuiders != null && Context.SaleGuiders.Any()));
            if (hasSelected)
            {
                OnConfirm();
            }

        }

        protected override bool OnUnselect()
        {
            // An empty list is pushed to the context. If the context rejects it, its message is
            // shown and false is returned.
            _selectedGuiders.Clear();
            if (!Context.SetSaleGuider(new List<SaleGuider>(), out var msg))
            {
                Controller.ShowMessage(msg);
                return false;
            }
            return true;
        }

        protected override bool OnConfirm()
        {
            var selectedGuiders = new List<GuiderItemViewModel>();
            if (_allGuiders.Any())
            {
                // Marks are read from the full roster rather than the filtered Guiders, so a
                // selected guider hidden by the current search is still confirmed.
                foreach (var guider in _allGuiders.Where(item => item.IsSelected))
                {
                    selectedGuiders.Add(guider);
                }
            }
            _selectedGuiders.Clear();
            _selectedGuiders.AddRange(selectedGuiders);
            // Confirming with nothing marked takes the unselect path, so the context's guider list
            // is emptied rather than left as it was.
            if (!_selectedGuiders.Any())
            {
                return Unselect();
            }
            else
            {
                if (!Context.SetSaleGuider(ConvertToSaleGuiders(_selectedGuiders), out var msg))
                {
                    Controller.ShowMessage(msg);
                    return false;
                }
                return true;
            }
        }

        protected override bool OnClosePage()
        {
            SearchKeyword = string.Empty;
            _guiders.Clear();
            // Resetting the keyword memory makes the next RefreshGuiderList rebuild the list even
            // when the keyword matches the last one.
            _previousKeyword = null;
            return true;
        }

        private IEnumerable<SaleGuider> ConvertToSaleGuiders(IEnumerable<GuiderItemViewModel> guiderItemViewModels)
        {
            var saleGuiders = new List<SaleGuider>();
            foreach (var guider in guiderItemViewModels)
            {
                saleGuiders.Add(guider.Guider.ToSaleGuider());
            }
            return saleGuiders;
        }

        /// <summary>
        /// 加载已经选择的导购
        /// </summary>
        private bool LoadingSelectedGuider(IEnumerable<GuiderItemViewModel> allGuiders, bool loadingDefaultSelectedGuider)
        {
            var hasSelected = false;
            if (allGuiders == null)
            {
                return hasSelected;
            }

            // Clearing first keeps SelectedGuiders from holding rows of an earlier roster.
            _selectedGuiders.Clear();
            if (loadingDefaultSelectedGuider)
            {
                long? defaultSelectedGuiderUid = null;
                // 将收银员本人同时设置为导购的处理
                var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                // The logged-in cashier's linked guider becomes the default only in the stored
                // value edition with the guider checker setting on.
                if (PosClientContext.IndustryVersion == IndustryVersion.StoredValue
                    && systemSettingRepository.EqualsValue(SystemSettingKey.NormalGuiderChecker, "1"))
                {
                    defaultSelectedGuiderUid = PosTouch.GuiderManager.GetGuiderBycashierUId(SecurityContext.Cashier.UId);
                }
                if (defaultSelectedGuiderUid != null)
                {
                    var tmpGuider = allGuiders.FirstOrDefault(item => item.GuiderUid == defaultSelectedGuiderUid);
                    // The default is marked only if it exists in the current roster and is not
                    // already in the selected list.
                    if (tmpGuider != null && !_selectedGuiders.Any(item => item.GuiderUid == tmpGuider.GuiderUid))
                    {
                        tmpGuider.IsSelected = true;
                        _selectedGuiders.Add(tmpGuider);
                        hasSelected = true;
                    }
                }
            }

            // 已经选择的导购
            if (Context.SaleGuiders != null)
            {
                // Context guiders that are not in the roster are skipped, so they neither show as
                // marked nor count toward the result.
                foreach (var guider in Context.SaleGuiders)
                {
                    var guiderViewModel = allGuiders.FirstOrDefault(item => item.GuiderUid == guider.GuiderUid);
                    if (guiderViewModel != null)
                    {
                        guiderViewModel.IsSelected = true;
                        _selectedGuiders.Add(guiderViewModel);
                        hasSelected = true;
                    }
                }
            }
            return hasSelected;
        }

        /// <summary>
        /// 按条件刷新导购列表
        /// </summary>
        /// <param name="keyword"></param>
        private void RefreshGuiderList(string keyword)
        {
            if (keyword == null)
            {
                keyword = string.Empty;
            }
            // A repeated keyword leaves the list untouched. Null was turned into empty above, so
            // null and empty searches count as the same keyword.
            if (_previousKeyword != null && _previousKeyword == keyword)
            {
                return;
            }
            _guiders.Clear();
            var allGuiders = _allGuiders;
            if (!string.IsNullOrEmpty(keyword))
            {
                // Matching is a case-sensitive substring test on job number or name. For the
                // keyword "01", a guider with job number "A012" is kept.
                allGuiders = _allGuiders.Where((guider) => guider.JobNumber.Contains(keyword) || guider.Name.Contains(keyword));
            }
            foreach (var guider in allGuiders)
            {
                _guiders.Add(guider);
            }

            _previousKeyword = keyword;
        }

        /// <summary>
        /// 获取所有导购
        /// </summary>
        /// <returns></returns>
        private IEnumerable<GuiderItemViewModel> GetAllGuiders()
        {
            var guiders = new List<GuiderItemViewModel>();
            //获取所有导购
            var guiderPool = ObjectsContainer.GetObject<IGuiderRepository>().GetGuiders();
            // A null result from the repository is treated as an empty roster.
            foreach (var g in guiderPool ?? new List<Domain.Objects.Guider>())
            {
                // Each row receives EnsureSingleSelection as its callback, so one-guider mode can
                // act whenever a row is picked.
                guiders.Add(new GuiderItemViewModel(g, EnsureSingleSelection));
            }
            return guiders;
        }
    }
}
