/*
 * Lets a cashier pick a customer from search results or from a history list and applies the pick
 * through an ICustomerSelectorActionHander. Each list item gets callbacks that point back into
 * CustomerEditViewModel, so ticking an item usually runs Confirm straight away. OnConfirm then
 * lets the handler veto the change, can refresh the customer's attached info, and lets both the
 * handler and CustomerSearchService accept it. Only after that does it store SelectedCustomer and
 * publish SelectedCustomerChangedEvent. The handler's current Customer is the reference for
 * "already selected": picking that same customer again does not confirm, and unticking it does.
 * The two backing collections are changed only here, and the view sees them through read-only
 * wrappers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

using PeltaLin.CustomerModule.CustomerSelector.ViewModels;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Events;
using PosTouch;
using PeltaLin.Domain;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Helpers;
using System.Windows.Media;
using System.Windows.Threading;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.CustomerModule.CustomerSelector
{
    /// <summary>
    /// 选择会员 ViewModel
    /// </summary>
    public class CustomerEditViewModel : Bindable
    {
        // 请求客户参数
        private ICustomerSelectorActionHander actionHander;
        private IMessageController messageController;
        private ICustomerSearchService _customerSearchService;
        /// <summary>
        /// TraceId is passed on only when CustomerSearchService is assigned. Set it before the
        /// service, because a later change is not forwarded.
        /// </summary>
        public long TraceId { get; set; }
        public ICustomerSearchService CustomerSearchService
        {
            get => _customerSearchService;
            set
            {
                _customerSearchService = value;
                _customerSearchService.SetTraceId(TraceId);
            }
        }
        public IMessageController MessageController
        {
            get { return messageController; }
            set { messageController = value; }
        }
        public WindowEx Window { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        private string caption;
        public string Caption
        {
            get { return caption; }
            set { caption = value; RaiseNotifyPropertyChanged("Caption"); }
        }

        private ICommand _confirmCommand;
        private ICommand _cancelCommand;

        /// <summary>
        /// Only this class changes these lists. The read-only wrappers built in the constructor
        /// show later Clear/Add calls without being rebuilt.
        /// </summary>
        readonly ObservableCollection<CustomerItemViewModel> _customers = new ObservableCollection<CustomerItemViewModel>();
        readonly ObservableCollection<HistoryCustomerItemViewModel> _historyCustomers = new ObservableCollection<HistoryCustomerItemViewModel>();

        private CustomerItemViewModel selectedCustomer;

        
        /// <summary>
        /// 面部识别背景
        /// </summary>
        public ImageSource FaceFImageBackground => ResourceManager.GetImageSourceWithDefaultResources("Images.AI.Faces.FaceFrame.png");
        /// <summary>
        /// 选择会员的 ViewModel 的构造方法
        /// </summary>
        public CustomerEditViewModel(ICustomerSelectorActionHander actionHander)
        {
            this.actionHander = actionHander;
            Customers = new ReadOnlyObservableCollection<CustomerItemViewModel>(_customers);
            HistoryCustomers = new ReadOnlyObservableCollection<HistoryCustomerItemViewModel>(_historyCustomers);
            this.Caption = "Key_选择会员".Localize("PeltaLin.CustomerModule", "选择会员");
            // The bool that Confirm returns is dropped here. A veto shows only through alerts and
            // an unchanged SelectedCustomer.
            ConfirmCommand = new ActionCommand(() => this.Confirm());
            CancelCommand = new ActionCommand(() => this.Cancel());
            ClosePageCommand = new ActionCommand(() => this.ClosePageHandler());
        }

        public ICommand ConfirmCommand
        {
            get { return _confirmCommand; }
            protected set { _confirmCommand = value; RaiseNotifyPropertyChanged("ConfirmCommand"); }
        }
        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
            protected set { _cancelCommand = value; RaiseNotifyPropertyChanged("CancelCommand"); }
        }
        
        public bool RequestCustomerAttached { get; set; } = false;
        public ICommand ClosePageCommand { get; private set; }
        /// <summary>
        /// Puts the handler's current customer into the search list, ticked. Nothing else is loaded
        /// here.
        /// </summary>
        internal virtual void InitData()
        {
            LoadSelectedCustomInfoIfExits();
        }

        // IsConfirmed 指示了 Confirm 命令是否已被点击并被调用
        public bool IsConfirmed { get; private set; }

        /// <summary>
        /// 执行确认命令，当点击确认时调用。
        /// </summary>
        /// <returns></returns>
        public virtual bool Confirm()
        {
            // IsConfirmed is set, and the window closed, only when OnConfirm accepts. A vetoed
            // confirm leaves both untouched, so the user can try again.
            bool onconfirm = this.OnConfirm();
            if (onconfirm)
            {
                IsConfirmed = true;

                // 当Window时才需要关闭
                if (Window != null && Window.IsClosed == false)
                {
                    this.Window.Close();
                }
            }
            return onconfirm;
        }

        /// <summary>
        /// 执行取消命令，当点击取消时调用。
        /// </summary>
        /// <returns></returns>
        public virtual bool Cancel()
        {
            // Has no side effect and always returns true. IsConfirmed and the lists are left as
            // they are.
            return true;
        }
        /// <summary>
        /// 关闭所有打开的窗口
        /// </summary>
        /// <returns></returns>
        private bool ClosePageHandler()
        {
            // Needs CustomerSearchService to be set. Only the search results are dropped; the
            // history list is kept.
            CustomerSearchService.OnClosePage();
            _customers.Clear();
            return true;
        }

        internal void ClearCustomerList()
        {
            _customers.Clear();
        }

        public ReadOnlyObservableCollection<CustomerItemViewModel> Customers { get; }
        public ReadOnlyObservableCollection<HistoryCustomerItemViewModel> HistoryCustomers { get; }

        public CustomerItemViewModel SelectedCustomer
        {
            get { return selectedCustomer; }
            private set { this.RaiseNotifyPropertyChanged(ref selectedCustomer, value, "SelectedCustomer"); }
        }
        public Action<string, EventArgs> GotoAddCustomer { get; set; }
        protected virtual bool OnConfirm()
        {
            // Both vetoes write their reason into msg, which is shown through the message
            // controller.
            string msg = "";
            //check selected customer
            CustomerItemViewModel selectedCustomer = this.Customers.FirstOrDefault(o => o.IsSelected);
            if (selectedCustomer == null)
            {
                selectedCustomer = this.HistoryCustomers.FirstOrDefault(o => o.IsSelected);
            }
            // The previous customer is read before ChangeCustomer runs, so OnCustomerChanged and
            // the published event get the old value and not the new one.
            Customer oldCustomer = actionHander == null ? null : actionHander.Customer;

            // Compares UIds through null. If nothing is ticked and the handler holds UId 5, null
            // != 5, so OnCustomerChanging is asked about clearing the customer. If both sides are
            // null they match and nobody is asked.
            if (actionHander != null && (selectedCustomer?.CustomerUid != actionHander.Customer?.UId))
            {
                if (!actionHander.OnCustomerChanging(oldCustomer, selectedCustomer?.Customer))
                {
                    return false;
                }
            }

            var temp_customer = selectedCustomer?.Customer;
            // Attached info (points, balance, held pass products) is reloaded only for a saved
            // customer (UId > 0) and only when RequestCustomerAttached was switched on.
            if (selectedCustomer != null && selectedCustomer.CustomerUid > 0 && RequestCustomerAttached)
            {
                WaitingWorkerThread.Lock(
                    "更新会员".Localize(),
                    "正在更新会员附件信息".Localize(),
                    () =>
                    {
                        // When the query fails, temp_customer keeps its old attached info and the
                        // confirm goes on. The lambda returns true either way, and msg is later
                        // overwritten by ChangeCustomer.
                        if (CustomerManagerEx.QueryAttachedInfo(selectedCustomer.CustomerUid, out var remoteCustomerAttachedInfo, out msg))
                        {
                            temp_customer.AttachedInfoResult = remoteCustomerAttachedInfo;
                            //刷新会员附件信息(积分和余额)
                            var customerServices = ObjectsContainer.GetObject<ICustomerServices>();
                            customerServices.RefreshAttachedInfo(temp_customer);
                            //刷新会员持有商品限制
                            customerServices.RefreshValidateCustomerPassProducts(temp_customer);
                            CustomerPassProductManager.ReloadCustomerPassProduct(temp_customer.UId, remoteCustomerAttachedInfo.customerPassProducts);
                        }
                        return true;
                    }, 0);
            }

            // temp_customer is null when nothing is ticked, so the handler is then asked to clear
            // its customer. The handler may refuse, and its message is shown.
            if (actionHander != null && !actionHander.ChangeCustomer(temp_customer, out msg))
            {
                messageController?.Alert(msg);
                return false;
            }

            // Second veto, from the search service. Returning here leaves SelectedCustomer
            // unchanged even though the handler has already accepted the change.
            if (!CustomerSearchService.OnConfirm(temp_customer, out msg))
            {
                MessageController.Alert(msg);
                return false;
            }
            // Reached only after both the handler and the search service accept. Then the
            // selection is stored, the handler is told, and the app-wide event carries the old and
            // new customers.
            SelectedCustomer = selectedCustomer;
            actionHander?.OnCustomerChanged(oldCustomer, selectedCustomer?.Customer);
            EventAggregatorFactory.GetInstance().GetEvent<SelectedCustomerChangedEvent>().Publish(new SelectedCustomerChangedEventArgs(oldCustomer, selectedCustomer?.Customer));
            return true;
        }
        // 加载会员卡已有的信息，如果卡已有关联的话
        private bool LoadSelectedCustomInfoIfExits()
        {
            // Acts only when the handler holds a saved customer (UId > 0). Otherwise the list is
            // left as it is and false is returned.
            if (actionHander?.Customer != null && actionHander.Customer.UId > 0)
            {
                // Removes any item with the same UId first, so the current customer never shows up
                // twice after it is added again below.
                var existsReadCustomerItem = _customers?.FirstOrDefault(item => item.CustomerUid == actionHander.Customer.UId);
                if (existsReadCustomerItem != null)
                {
                    _customers.Remove(existsReadCustomerItem);
                }

                Customer customer = null;
                // Re-reads the customer by UId for fresh data. If the query fails, the handler's
                // own copy is used.
                if (PosTouch.CustomerManagerEx.QueryCustomerByUid(SecurityContext.Account, actionHander.Customer.UId, out customer) == false)
                {
                    customer = actionHander.Customer;
                }
                // The ?? also covers a query that succeeds but hands back null.
                existsReadCustomerItem = CreateCustomerItemViewModel(customer ?? actionHander.Customer);
                // Ticking the item fires OnSelectedCustomerCallback. That unticks the other items
                // and returns before Confirm, because the UId equals the handler's customer.
                existsReadCustomerItem.IsSelected = true;
                _customers.Add(existsReadCustomerItem);
                SelectedCustomer = existsReadCustomerItem;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Replaces the search results and ticks the customer in use: the handler's one, or
        /// usedCustomer when the handler has none (null or UId 0). Example: the handler holds UId
        /// 0, usedCustomer is 42 and the list contains 42. Item 42 is ticked, its callback sees 0
        /// != 42, and Confirm runs at once. Always returns true.
        /// </summary>
        public bool SetCustomers(IEnumerable<Customer> customerList, Customer usedCustomer)
        {
            _customers.Clear();
            foreach (var customer in customerList)
            {
                var item = CreateCustomerItemViewModel(customer);
                _customers.Add(item);
            }


            Customer newUsedCustomer = actionHander?.Customer;
            // A customer with UId 0 counts as no customer.
            if (newUsedCustomer == null || newUsedCustomer.UId == 0)
            {
                if (usedCustomer != null)
                {
                    newUsedCustomer = usedCustomer;
                }
            }

            if (newUsedCustomer != null && newUsedCustomer.UId != 0)
            {
                // If the customer in use is not in the new list, nothing is ticked.
                CustomerItemViewModel selectedItem = _customers.FirstOrDefault(o => o.CustomerUid == newUsedCustomer.UId);
                if (selectedItem != null)
                {
                    selectedItem.IsSelected = true;
                }
            }

            return true;
        }
        private CustomerItemViewModel CreateCustomerItemViewModel(Customer customer)
        {
            // Each item's callbacks point back into this instance: ticking goes to the
            // single-selection logic, unticking can confirm the removal, and the loss commands run
            // the service calls below.
            return new CustomerItemViewModel(customer)
            {
                OnCustomerSelected = c => OnSelectedCustomerCallback(c.UId),
                OnCustomerUnselected = c => OnUnselectedCustomerCallback(c.UId),
                OnReportTheLoss = OnReportTheLoss,
                OnCancelTheReportOfLoss = OnCancelTheReportOfLoss
            };
        }
        /// <summary>
        /// 设置历史会员
        /// </summary>
        /// <param name="customers"></param>
        public void SetHistoryCustomers(IEnumerable<Customer> customers)
        {
            _historyCustomers.Clear();
            foreach (var customer in customers)
            {
                var item = CreateHistoryCustomerItemViewModel(customer);
                _historyCustomers.Add(item);
            }
        }
        private HistoryCustomerItemViewModel CreateHistoryCustomerItemViewModel(Customer customer)
        {
            // History items use a ticking callback of their own, which refreshes the customer
            // before confirming. Unticking shares the search items' callback.
            return new HistoryCustomerItemViewModel(customer)
            {
                OnCustomerSelected = c => OnSelectedHistoryCustomerCallback(c.UId),
                OnCustomerUnselected = c => OnUnselectedCustomerCallback(c.UId),
                OnReportTheLoss = OnReportTheLoss,
                OnCancelTheReportOfLoss = OnCancelTheReportOfLoss
            };
        }
        // OnSelectedCustomerCallback 会在集合成员被选中时调用。
        private void OnSelectedCustomerCallback(long customerUid)
        {
            if (_customers == null || !_customers.Any())
            {
                return;
            }
            foreach (var c in _customers)
            {
                if (c.CustomerUid != customerUid)
                {
                    c.IsSelected = false;
                }
            }

            //如果选择的会员是当前会员，则直接返回
            if (actionHander?.Customer != null && actionHander?.Customer?.UId == customerUid)
            {
                return;
            }
            this.Confirm();
        }

        /// <summary>
        /// Other history items are cleared here, and search items are unselected before
        /// confirming so the chosen history customer is used in OnConfirm.
        /// </summary>
        private void OnSelectedHistoryCustomerCallback(long customerUid)
        {
            if (_historyCustomers == null || !_historyCustomers.Any())
            {
                return;
            }

            HistoryCustomerItemViewModel selectedCustomer = null;
            foreach (var c in _historyCustomers)
            {
                if (c.CustomerUid != customerUid)
                {
                    c.IsSelected = false;
                    continue;
                }
                selectedCustomer = c;
            }

            //如果选择的会员是当前会员，则直接返回
            if (actionHander?.Customer != null && actionHander?.Customer?.UId == customerUid)
            {
                return;
            }
            if (selectedCustomer != null)
            {
                // Before the history customer is applied, UpdateCustomer reloads it inside a
                // loading window. Any failure reason is shown from inside the work.
                IMessageController mController = InstanceFactory.Current.GetInstance<IMessageController>();

                bool? workResult = mController.LoadingWindow("正在更新会员信息".Localize(), () =>
                {
                    string msg;
                    if (!selectedCustomer.UpdateCustomer(out msg))
                    {
                        if (!string.IsNullOrEmpty(msg))
                        {
                            mController.Alert(msg);
                        }
                        return false;
                    }
                    return true;
                });
                // Only an explicit true goes on. A false or null result from the loading window
                // leaves everything unconfirmed.
                if (workResult != true)
                {
                    return;
                }
                // Each search item's untick callback is detached while it is unticked and put back
                // afterwards. Otherwise unticking the current customer would run Confirm early
                // through OnUnselectedCustomerCallback. ToList takes a snapshot of the ticked
                // items first.
                foreach (var item in _customers.Where(o => o.IsSelected).ToList())
                {
                    var onUnselected = item.OnCustomerUnselected;
                    item.OnCustomerUnselected = null;
                    item.IsSelected = false;
                    item.OnCustomerUnselected = onUnselected;
                }
                this.Confirm();
            }
        }

        /// <summary>
        /// Confirms only when the item being unticked is the handler's current customer. With
        /// nothing else ticked, OnConfirm then sees no selection and clears the customer. Does
        /// nothing when the search list is empty.
        /// </summary>
        private void OnUnselectedCustomerCallback(long customerUid)
        {
            if (_customers == null || !_customers.Any())
            {
                return;
            }
            if (actionHander?.Customer != null && actionHander?.Customer?.UId == customerUid)
            {

                this.Confirm();
            }
        }
        /// <summary>
        /// 解除挂失
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        private bool OnCancelTheReportOfLoss(Customer c)
        {
            var msg = string.Empty;

            // customerUid becomes 0 when c is null, and each request gets a fresh operateUid from
            // UIdGenerator.
            var remittanceApplication = new ReportTheLossRequestModel
            {
                cashierUid = SecurityContext.Cashier.UId,
                customerUid = c?.UId ?? 0,
                operateUid = UIdGenerator.CreateNew(),
                remark = "Key_会员卡解除挂失".Localize()
            };

            var result = ObjectsContainer.GetObject<ICustomerServices>().CancelTheReportOfLoss(remittanceApplication, out msg);
            if (!result)
            {
                messageController?.Alert(msg);
                return result;
            }
            //解除挂失则将搜索结果清空
            _customers.Clear();
            this._customerSearchService?.ClearLastKeyword();
            return result;
        }
        /// <summary>
        /// 挂失
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        private bool OnReportTheLoss(Customer c)
        {
            var msg = string.Empty;

            // Builds the same request shape as OnCancelTheReportOfLoss, differing only in the
            // remark and the service method called below.
            var remittanceApplication = new ReportTheLossRequestModel
            {
                cashierUid = SecurityContext.Cashier.UId,
                customerUid = c?.UId ?? 0,
                operateUid = UIdGenerator.CreateNew(),
                remark = "Key_会员卡挂失".Localize()
            };

            var result = ObjectsContainer.GetObject<ICustomerServices>().ReportTheLoss(remittanceApplication, out msg);
            if (!result)
            {
                messageController?.Alert(msg);
                return result;
            }
            //挂失则将搜索结果清空
            _customers.Clear();
            this._customerSearchService?.ClearLastKeyword();
            return result;
        }
        /// <summary>
        /// 验证收银员
        /// </summary>
        /// <param name="owner">收银员弹框窗口的对象</param>
        /// <param name="enableChangeCashier">是否允许切换收银员</param>
        /// <param name="cashierAuthKey">收银员授权key</param>
        /// <returns></returns>
        public bool CashierAuthentication(IntPtr owner, bool enableChangeCashier, CashierAuthVerify cashierAuthKey)
        {
            // The outcome is read back from args after RaiseEvent returns. The result is whatever
            // the event's handlers wrote into IsSuccessed during the raise.
            var args = new RequestCashierManagerEventArgs()
            {
                OwnerHandle = owner,
                CashierAuthVerify = cashierAuthKey,
                EnableUseCashierManagerAuth = enableChangeCashier
            };
            var authEvent = new RequestCashierManagerEvent();
            authEvent.RaiseEvent(args);
            return args.IsSuccessed;
        }
    }

    /// <summary>
    /// 选择会员的列表数据项，列表数据为 Customers
    /// </summary>
    public class CustomerItemViewModel : Bindable
    {
        string _defualtavatar;
        string _avatar;
        string _name;
        string _tel;
        string _number;
        decimal _money;
        decimal _point;
        string _level;
        bool _isSelected;
        /// <summary>
        /// Loss flag kept as a decimal. IsLose is true only when it equals exactly 1.
        /// </summary>
        decimal isLoss;
        /// <summary>
        /// 会员生日图标
        /// </summary>
        public string MemberBirthdayIcon
        {
            get
            {
                // Looked up again on every read and never raises a change notification, so a
                // binding shows the value read at binding time. Returns an empty string when it is
                // not the customer's birthday.
                var customerService = ObjectsContainer.GetObject<ICustomerServices>();
                return customerService.IsMemberBirthday(Customer) ? "pack://application:,,,/PeltaLin.Resources;;component/Images/Customer/birthday1.png" : "";
            }
        }
        /// <summary>
        /// 头像
        /// </summary>
        public string Avatar
        {
            get { return _avatar; }
            private set { _avatar = value; RaiseNotifyPropertyChanged("Avatar"); }
        }
        /// <summary>
        /// 会员ID
        /// </summary>
        public long CustomerUid { get { return Customer.UId; } }

        /// <summary>
        /// 客户对象
        /// </summary>
        public Customer Customer { get; protected set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; RaiseNotifyPropertyChanged("Name"); }
        }

        /// <summary>
        /// 手机号
        /// </summary>
        public string Tel
        {
            get { return _tel; }
            set { _tel = value; RaiseNotifyPropertyChanged("Tel"); }
        }

        /// <summary>
        /// 会员卡号
        /// </summary>
        public string Number
        {
            get { return _number; }
            set { _number = value; RaiseNotifyPropertyChanged("Number"); }
        }

        /// <summary>
        /// 余额
        /// </summary>
        public decimal Money
        {
            get { return _money; }
            set { _money = value; RaiseNotifyPropertyChanged("Money"); }
        }

        /// <summary>
        /// 积分
        /// </summary>
        public decimal Point
        {
            get { return _point; }
            set { _point = value; RaiseNotifyPropertyChanged("Point"); }
        }

        /// <summary>
        /// 会员类别
        /// </summary>
        public string Level
        {
            get { return _level; }
            set { _level = value; RaiseNotifyPropertyChanged("Level"); }
        }
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // The field is updated before the callback runs, so callbacks that scan the lists
                // already see this item's new state. There is no equality check, so every
                // assignment fires a callback, even one that repeats the current value.
                _isSelected = value; RaiseNotifyPropertyChanged("IsSelected");
                if (_isSelected)
                {
                    OnCustomerSelected?.Invoke(Customer);
                }
                else
                {
                    OnCustomerUnselected?.Invoke(Customer);
                }
            }
        }
        public decimal IsLoss { get => isLoss; set { isLoss = value; RaiseNotifyPropertyChanged("IsLoss"); } }
        public bool IsLose => IsLoss == 1;
        /// <summary>
        /// Copies the display fields out of customer, then masks some of them depending on
        /// user-config flags equal to "1".
        /// </summary>
        public CustomerItemViewModel(Customer customer)
        {
            Customer = customer;
            Name = customer.Name;
            Tel = customer.Tel;
            Number = customer.Number;

            var repository = ObjectsContainer.GetObject<IUserConfigRepository>();
            if (repository.EqualsValue(UserConfigKeys.DisableShowTrackingCode, "1"))
            {
                // Number is masked with HideSensitiveInfo(customer.Number, 0, 3, true) when
                // DisableShowTrackingCode is "1".
                Number = HideInfoHelper.HideSensitiveInfo(customer.Number, 0, 3, true);
            }
            if (repository.EqualsValue(UserConfigKeys.DisableShowBaseCustomerInfo, "1"))
            {
                //先头3 
                Tel = HideInfoHelper.HideSensitiveInfo(customer.Tel, 3, 4, false);
                // Under DisableShowBaseCustomerInfo, Tel is always masked, but Name is masked only
                // when it is exactly 11 characters long.
                if (!string.IsNullOrEmpty(customer.Name) && customer.Name.Length == 11)
                {
                    Name = HideInfoHelper.HideSensitiveInfo(customer.Name, 3, 4, false);
                }
            }

            Money = customer.Money;
            Point = customer.Point;
            // Falls back to the localized "无" text when the category is missing or its name is
            // empty.
            Level = string.IsNullOrEmpty(customer.CustomerCategory?.name) ? "无".Localize() : customer.CustomerCategory.name;
            IsLoss = customer.isLoss;
            // A customer with a photo gets an avatar built by combining a fixed base with
            // PhotoPath. Otherwise the packaged default image is used.
            if (!string.IsNullOrEmpty(customer.PhotoPath))
            {
                Avatar = PathHelper.Combine(new[] { "https://img.example/", customer.PhotoPath });
            }
            else
            {
                Avatar = "pack://application:,,,/PeltaLin.Resources;;component/Images/UserDefaultAvatar.png";
            }
            // DefualtAvatar raises no change notification.
            DefualtAvatar = "pack://application:,,,/PeltaLin.Resources;;component/Images/UserDefaultAvatar.png";
        }

        public string DefualtAvatar
        {
            get => _defualtavatar; set
            {
                _defualtavatar = value;
            }
        }
        /// <summary>
        /// These callbacks are set by the CreateCustomerItemViewModel and
        /// CreateHistoryCustomerItemViewModel methods of CustomerEditViewModel. Ticking and
        /// unticking call them only when they are set.
        /// </summary>
        public Action<Customer> OnCustomerSelected { get; set; }
        public Action<Customer> OnCustomerUnselected { get; set; }
        public Func<Customer, bool> OnReportTheLoss { get; set; }
        /// <summary>
        /// 解除挂失
        /// </summary>
        public Func<Customer, bool> OnCancelTheReportOfLoss { get; set; }


        /// <summary>
        /// 挂失
        /// </summary>
        public IViewCommand ReportTheLossCommand => new ActionCommand(obj => this.OnReportTheLoss(Customer));
        /// <summary>
        /// 解除挂失
        /// </summary>
        public IViewCommand CancelTheReportOfLossCommand => new ActionCommand(obj => this.OnCancelTheReportOfLoss(Customer));
    }
}
