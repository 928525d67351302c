/*
 * Backs one privilege card row in a customer's card list. The constructor copies the rule's name
 * and enable flag, and the card's validity dates and activation status, into bindable properties.
 * It also wires five commands. Selecting an inactive card asks for cashier authorization and then
 * activates it through ICustomerServices. Selecting an active card puts it on the current ticket
 * and closes the list window. Extend, refund and detail each open a modal window parented on the
 * list window held by CustomerPrivilegeCardViewModel.Current, and ActionRefresh lets the owner
 * reload after a change.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System.Windows;
using Newtonsoft.Json;
using PeltaLin.Domain.Services;
using PosTouch;
using PeltaLin.UIKit.Controls;
using PeltaLin.Domain.Events;
using PeltaLin.CustomerModule.Views;
using PeltaLin.Domain;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;

namespace PeltaLin.CustomerModule.ViewModels
{
    public class CustomerPrivilegeCardItemViewModel : Bindable
    {
        #region 字段

        /// <summary>
        /// Rule the card was issued under; only ShowDetail uses it after construction, passing it
        /// to the detail view model.
        /// </summary>
        private PrivilegeCardRule privilegeCardRule;
        /// <summary>
        /// The customer's own card; its uid is sent for activation and the object itself goes to
        /// the ticket, the extend and refund view models and the recharge event.
        /// </summary>
        private CustomerPrivilegeCard _customerPirvilegeCard;
        private string name;
        private DateTime? avaliableStartTime;
        private DateTime? avaliableEndTime;
        private int type;
        private CardStatus status;
        private bool isActivate;
        private bool isEnable;
        /// <summary>
        /// Filled by the out parameter of ShowDialogWindow in ShowDetail; a detail window opens
        /// only while this is null or reports its window closed.
        /// </summary>
        public INavigationWindowService navigationWindowService;
        /// <summary>
        /// Same guard role as navigationWindowService, for the extend window.
        /// </summary>
        private INavigationWindowService navigationPrivilegeCardExtendService;
        /// <summary>
        /// Same guard role for the refund window; RefundPrivilegeCard also reads its window's
        /// DialogResult after the dialog returns.
        /// </summary>
        private INavigationWindowService navigationRefundPrivilegeCardService;

        /// <summary>
        /// Set by the owning list; invoked null-safely after activation, ShengKa, every extend
        /// dialog and only a confirmed refund.
        /// </summary>
        public Action ActionRefresh
        {
            get; set;
        }
        #endregion

        #region 构造函数

        /// <summary>
        /// privilegeCardRule must not be null, because its enable field is read directly; a null
        /// card gives null dates and IsActivate false.
        /// </summary>
        public CustomerPrivilegeCardItemViewModel(CustomerPrivilegeCard customerPirvilegeCard, PrivilegeCardRule privilegeCardRule)
        {
            this.privilegeCardRule = privilegeCardRule;

            this.Name = privilegeCardRule?.name;
            this._customerPirvilegeCard = customerPirvilegeCard;
            this.AvaliableEndTime = customerPirvilegeCard?.avaliableEndTime;
            this.AvaliableStartTime = customerPirvilegeCard?.avaliableStartTime;
            // Only status 5 counts as activated; with a null card, null == 5 is false.
            this.IsActivate = customerPirvilegeCard?.status == 5;
            // Only enable == 1 gives true; every other value disables.
            this.IsEnable = privilegeCardRule.enable == 1 ? true : false;

            // Each command wraps a private method with no CanExecute condition, so every command
            // is always available from the row.
            this.SelectCommand = new ActionCommand(() => { this.SelectPrivilegeCard(); });
            this.ExtendPrivilegeCardCommand = new ActionCommand(() => { this.ExtendPrivilegeCard(); });
            this.RefundPrivilegeCardCommand = new ActionCommand(() => { this.RefundPrivilegeCard(); });
            this.ShowDetailCommand = new ActionCommand(() => { this.ShowDetail(); });
            this.ShengKaCommand = new ActionCommand(() => { this.ShengKa(); });
        }

        #endregion
        #region 属性
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                name = value;
                this.RaiseNotifyPropertyChanged("Name");
            }
        }

        public DateTime? AvaliableStartTime
        {
            get
            {
                return this.avaliableStartTime;
            }
            set
            {
                avaliableStartTime = value;
                this.RaiseNotifyPropertyChanged("AvaliableStartTime");
            }
        }

        public DateTime? AvaliableEndTime
        {
            get
            {
                return this.avaliableEndTime;
            }
            set
            {
                avaliableEndTime = value;
                this.RaiseNotifyPropertyChanged("AvaliableEndTime");
            }
        }

        public int Type
        {
            get
            {
                return this.type;
            }
            set
            {
                type = value;
                this.RaiseNotifyPropertyChanged("Type");
            }
        }

        public CardStatus Status
        {
            get
            {
                return this.status;
            }
            set
            {
                status = value;
                this.RaiseNotifyPropertyChanged("Status");
            }
        }

        public bool IsActivate
        {
            get
            {
                return this.isActivate;
            }
            set
            {
                isActivate = value;
                this.RaiseNotifyPropertyChanged("IsActivate");
            }
        }

        public bool IsEnable
        {
            get
            {
                return this.isEnable;
            }
            set
            {
                isEnable = value;
                this.RaiseNotifyPropertyChanged("IsEnable");
            }
        }
        #endregion

        #region 命令

        public IViewCommand SelectCommand { get; }
        public IViewCommand ExtendPrivilegeCardCommand { get; }

        public IViewCommand RefundPrivilegeCardCommand { get; }
        public IViewCommand ShengKaCommand { get; }
        public IViewCommand ShowDetailCommand { get; }

        #endregion

        #region 命令执行方法
        private void ShowDetail()
        {
            if (navigationWindowService == null || navigationWindowService.IsWindowClosed())
            {
                // All guiders are loaded fresh each time the detail window opens and passed to the
                // rule view model along with the current customer.
                IEnumerable<Guider> guiders = InstanceFactory.Current.GetInstance<IGuiderRepository>(null, false, null).GetGuiders(null, false);
                PrivilegeCardRuleViewModel privilegeCardRuleViewModel = new PrivilegeCardRuleViewModel(privilegeCardRule, CustomerPrivilegeCardViewModel.Current.CurrentCustomer, guiders);
                PrivilegeCardDetailWindow prvoPrivilegeCardDetailWindow = new PrivilegeCardDetailWindow(privilegeCardRuleViewModel);
                // IsBuy is set to false after the window is built, but before it is shown.
                privilegeCardRuleViewModel.IsBuy = false;
                // The list window is the owner; when Current or its service is null, the parent
                // argument is null.
                NavigationWindowService.ShowDialogWindow(prvoPrivilegeCardDetailWindow, CustomerPrivilegeCardViewModel.Current?.navigationWindowService?.CurrentWindow, out this.navigationWindowService);
            }
        }

        /// <summary>
        /// 使用权益卡返回Window
        /// </summary>
        private void UsedPrivilegeCard()
        {
            // A new list replaces any earlier selection, so the ticket ends up holding exactly
            // this one card.
            GlobalProperty.CURRENTTICKET.SelectedCustomerPirvilegeCards = new List<CustomerPrivilegeCard>();
            GlobalProperty.CURRENTTICKET.SelectedCustomerPirvilegeCards.Add(this._customerPirvilegeCard);
            // With no list window service, the card is still recorded on the ticket but nothing is
            // closed.
            if (CustomerPrivilegeCardViewModel.Current.navigationWindowService != null)
            {
                // DialogResult is set to true before closing so that whoever opened the list
                // dialog sees a successful pick.
                CustomerPrivilegeCardViewModel.Current.navigationWindowService.CurrentWindow.DialogResult = true;
                CustomerPrivilegeCardViewModel.Current.navigationWindowService.CloseWindow();
            }
        }

        /// <summary>
        /// 权益卡选择
        /// </summary>
        private void SelectPrivilegeCard()
        {
            string message = "";
            if (!this.IsActivate)//未激活。激活权益卡
            {
                // Passing false keeps the check to the current cashier's own rights for
                // Privilege_CardActivation.
                if(!CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.Privilege_CardActivation)))
                {
                    MessageBox.Show(CustomerPrivilegeCardViewModel.Current?.navigationWindowService?.CurrentWindow, LocalizeExtensions.Localize("您没有权益卡激活权限！", "PeltaLin.CustomerModule"), LocalizeExtensions.Localize("提醒", "PeltaLin.CustomerModule"));
                    return;
                }

                ICustomerServices customerServices = ObjectsContainer.GetObject<ICustomerServices>();
                ActivatePrivilegeCardRequestModel requestModel = new ActivatePrivilegeCardRequestModel();
                requestModel.privilegeCardUid = this._customerPirvilegeCard.uid;
                requestModel.cashierUid = Cashier.Current.UId;
                // On failure the service's message is shown as is and no refresh happens.
                if (!customerServices.ActivatePrivilegeCard(requestModel,out message))
                {
                    MessageBox.Show(CustomerPrivilegeCardViewModel.Current?.navigationWindowService?.CurrentWindow, message, LocalizeExtensions.Localize("提醒", "PeltaLin.CustomerModule"));
                    return;
                }

                MessageBox.Show(CustomerPrivilegeCardViewModel.Current?.navigationWindowService?.CurrentWindow, LocalizeExtensions.Localize("激活成功!", "PeltaLin.CustomerModule"), LocalizeExtensions.Localize("提醒", "PeltaLin.CustomerModule"));

                // The row's IsActivate is not changed here; the owner is expected to rebuild rows
                // through ActionRefresh.
                ActionRefresh?.Invoke();
            }
            else//已激活。使用
            {
                UsedPrivilegeCard();
            }

        }

        /// <summary>
        /// 判断是否有变更收银员权限
        /// </summary>
        /// <returns></returns>
        private bool CashierAuthentication(bool enableChangeCashier, CashierAuthVerify cashierAuthKey)
        {
            // Authorization is resolved by whoever handles RequestCashierManagerEvent. The result
            // is read back from the same args object after RaiseEvent returns. It therefore
            // depends on handlers filling in IsSuccessed while the event is being raised.
            var args = new RequestCashierManagerEventArgs()
            {
                CashierAuthVerify = cashierAuthKey,
                EnableUseCashierManagerAuth = enableChangeCashier
            };
            new RequestCashierManagerEvent().RaiseEvent(args);
            return args.IsSuccessed;
        }

        private void ExtendPrivilegeCard()
        {
            if (!CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.Privilege_CardExtension)))
            {
                MessageBox.Show(CustomerPrivilegeCardViewModel.Current?.navigationWindowService?.CurrentWindow, LocalizeExtensions.Localize("您没有权益卡延期权限！", "PeltaLin.CustomerModule"), LocalizeExtensions.Localize("提醒", "PeltaLin.CustomerModule"));
                return;
            }
            // The view model is built even when the guard below skips opening a window.
            PrivilegeCardExtendViewModel privilegeCardExtendViewModel = new PrivilegeCardExtendViewModel(_customerPirvilegeCard);
            privilegeCardExtendViewModel.Name = Name;
            if (this.navigationPrivilegeCardExtendService == null || this.navigationPrivilegeCardExtendService.IsWindowClosed())
            {
                PrivilegeCardExtendWindow prvoPrivilegeCardExtendWindow = new PrivilegeCardExtendWindow(privilegeCardExtendViewModel);
                NavigationWindowService.ShowDialogWindow(prvoPrivilegeCardExtendWindow, CustomerPrivilegeCardViewModel.Current?.navigationWindowService?.CurrentWindow, out this.navigationPrivilegeCardExtendService);
                // Refresh runs after the modal dialog returns, whatever its result.
                ActionRefresh?.Invoke();
            }
        }

        /// <summary>
        /// Needs Privilege_CardRefund; the refund view model gets the card, its display name and
        /// the list's current customer.
        /// </summary>
        private void RefundPrivilegeCard()
        {
            if (!CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.Privilege_CardRefund)))
            {
                MessageBox.Show(CustomerPrivilegeCardViewModel.Current?.navigationWindowService?.CurrentWindow, LocalizeExtensions.Localize("您没有权益卡退卡权限！", "PeltaLin.CustomerModule"), LocalizeExtensions.Localize("提醒", "PeltaLin.CustomerModule"));
                return;
            }
            PrivilegeCardRefundViewModel privilegeCardRefundViewModel = new PrivilegeCardRefundViewModel(_customerPirvilegeCard)
            {
                Name = Name,
                CurrentCustomer = CustomerPrivilegeCardViewModel.Current?.CurrentCustomer
            };
            if (this.navigationRefundPrivilegeCardService == null || this.navigationRefundPrivilegeCardService.IsWindowClosed())
            {
                PrivilegeCardRefundWindow prvoPrivilegeCardExtendWindow = new PrivilegeCardRefundWindow(privilegeCardRefundViewModel);
                NavigationWindowService.ShowDialogWindow(prvoPrivilegeCardExtendWindow, CustomerPrivilegeCardViewModel.Current?.navigationWindowService?.CurrentWindow, out this.navigationRefundPrivilegeCardService);

                // Refresh only when the refund window ended with DialogResult true, so a cancelled
                // refund leaves the list untouched.
                if (this.navigationRefundPrivilegeCardService?.CurrentWindow?.DialogResult == true)
                {
                    ActionRefresh?.Invoke();
                }
            }
        }

        /// <summary>
        /// Hands the card and the current customer to the RequestRechargeEvent handler with
        /// RechargeType.ShengKa. No cashier authorization is checked here.
        /// </summary>
        private void ShengKa()
        {
            RequestRechargeEvent requestRechargeEvent = new RequestRechargeEvent();
            RequestRechargeArgs requestRechargeArgs = new RequestRechargeArgs();
            // Current is dereferenced without a null check here, unlike the other commands.
            requestRechargeArgs.Customer = CustomerPrivilegeCardViewModel.Current.CurrentCustomer;
            requestRechargeArgs.customerPirvilegeCard = this._customerPirvilegeCard;
            requestRechargeArgs.RechargeType = RechargeType.ShengKa;
            requestRechargeEvent.RaiseEvent(requestRechargeArgs);

            // Refresh runs once RaiseEvent returns, regardless of what the handler did.
            ActionRefresh?.Invoke();
        }

        #endregion
    }
}
