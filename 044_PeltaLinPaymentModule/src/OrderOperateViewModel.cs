/*
 * Serves as the base view model for one order-level discount option shown on the payment page.
 * Commands call the virtual Select, Unselect, Confirm and Cancel methods, which run overridable
 * On* hooks and then update IsSelected and IsEffected. They also refresh the page's order
 * discounts and payments and tell the page's PaymentViewController what happened. Derived classes
 * override the hooks to do their own checks and can replace ConfirmCommand or CancelCommand, since
 * those setters are protected and raise change notifications. Every hook returns true by default,
 * so a bare instance selects, confirms and cancels without conditions.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System;
using System.Windows.Input;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 全单级优惠ViewModel
    /// </summary>
    public class OrderOperateViewModel : ComponentViewModel
    {
        public OrderOperateViewModel(PaymentPageViewModel pageViewModel
            , PaymentCaculateContext context)
            : base(pageViewModel)
        {
            // Context is required because derived classes and TrySelectCustomer read customer and
            // discount data from it.
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            this.Context = context;

            // The lambdas call the virtual methods, so overrides in derived classes run when a
            // command fires.
            this.SelectCommand = new ActionCommand(() => Select());
            this.UnselectCommand = new ActionCommand(() => Unselect());
            this.ConfirmCommand = new ActionCommand(() => Confirm());
            this.CancelCommand = new ActionCommand(() => Cancel());
            this.ClosePageCommand = new ActionCommand(() => ClosePageHandler());
        }

        #region 属性
        private string caption;
        /// <summary>
        /// 优惠名称
        /// </summary>
        public string Caption
        {
            get { return caption; }
            set
            {
                caption = value;
                this.RaiseNotifyPropertyChanged(nameof(Caption));
            }
        }

        /// <summary>
        /// Set only by Confirm and Unselect, and it means the discount has been confirmed, which is
        /// separate from merely being selected.
        /// </summary>
        private bool _isEffected;
        /// <summary>
        /// 优惠是否已经生效
        /// </summary>
        public bool IsEffected
        {
            get { return _isEffected; }
            protected set
            {
                _isEffected = value;
                this.RaiseNotifyPropertyChanged(nameof(IsEffected));
            }
        }

        /// <summary>
        /// 选择优惠命令
        /// </summary>
        public ICommand SelectCommand { get; private set; }
        /// <summary>
        /// 取消选择命令
        /// </summary>
        public ICommand UnselectCommand { get; private set; }

        private ICommand _confirmCommand;
        /// <summary>
        /// 优惠编辑界面的确认命令
        /// </summary>
        public ICommand ConfirmCommand
        {
            get { return _confirmCommand; }
            protected set
            {
                _confirmCommand = value;
                this.RaiseNotifyPropertyChanged(nameof(ConfirmCommand));
            }
        }

        private ICommand _cancelCommand;
        /// <summary>
        /// 优惠编辑界面的取消命令
        /// </summary>
        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
            protected set
            {
                _cancelCommand = value;
                this.RaiseNotifyPropertyChanged(nameof(CancelCommand));
            }
        }

        /// <summary>
        /// 关闭整个界面时触发的命令
        /// </summary>
        public ICommand ClosePageCommand { get; private set; }

        #endregion

        #region 方法

        /// <summary>
        /// 当用户第一次选择当前优惠的时候初始化Operate中的数据
        /// 当前方法只供派生类执行第一次初始化数据时实用
        /// </summary>
        internal virtual void InitData()
        {
        }

        /// <summary>
        /// 选择当前优惠选项
        /// </summary>
        /// <returns>选择成功返回True，否则返回False</returns>
        public bool Select()
        {
            return Select(true);
        }

        /// <summary>
        /// 选择当前优惠选项
        /// </summary>
        /// <param name="showDialog">是否弹出操作面板</param>
        /// <returns>选择成功返回True，否则返回False</returns>
        public virtual bool Select(bool showDialog)
        {
            // The entrance check runs only when both a controller and an entrance control exist;
            // otherwise selection goes straight to OnSelect.
            if (Controller != null && this.EntranceControl != null)
            {
                string msg;
                if (this.EntranceControl.CheckEntranceIsEnabled(this, out msg) == false)
                {
                    Controller.ShowMessage(msg);
                    return false;
                }
            }

            // A failed OnSelect also clears IsSelected, so an option that was selected earlier is
            // marked unselected.
            if (OnSelect())
            {
                this.IsSelected = true;

                if (showDialog)
                {
                    // The editing panel opens only after a successful selection and only when
                    // showDialog is true; Select() always passes true.
                    Controller?.SelectOrderOperate(this);
                }
            }
            else
            {
                this.IsSelected = false;
            }

            return this.IsSelected;
        }

        /// <summary>
        /// 取消选择优惠选项
        /// </summary>
        /// <returns>成功返回True，否则返回False</returns>
        public virtual bool Unselect()
        {
            // IsSelected stays true when the hook refuses. The page is refreshed either way, but
            // the controller is notified and IsEffected cleared only on success.
            bool unselected = OnUnselect();
            this.IsSelected = !unselected;
            this.PaymentPageViewModel.RefreshOrderDiscountAndPayments();

            if (unselected)
            {
                this.IsEffected = false;
                Controller?.UnselectOrderOperatet(this);
            }

            return unselected;
        }

        /// <summary>
        /// 确认输入
        /// </summary>
        /// <returns>成功返回True，否则返回False</returns>
        public virtual bool Confirm()
        {
            // IsEffected follows the hook result, so a failed confirm also clears an earlier
            // effect. Refresh and controller notification happen only on success.
            bool confirmed = OnConfirm();
            this.IsEffected = confirmed;

            if (confirmed)
            {
                this.PaymentPageViewModel.RefreshOrderDiscountAndPayments();
                Controller?.ConfirmOrderOperate(this);
            }

            return confirmed;
        }

        /// <summary>
        /// 取消输入
        /// </summary>
        /// <returns>成功返回True，否则返回False</returns>
        public virtual bool Cancel()
        {
            return OnCancel();
        }

        private bool ClosePageHandler()
        {
            return OnClosePage();
        }

        /// <summary>
        /// 当优惠被选择的时候触发的操作
        /// </summary>
        /// <returns>成功返回True，否则返回False</returns>
        protected virtual bool OnSelect()
        {
            return true;
        }

        /// <summary>
        /// 当优惠被取消选择的时候触发的操作
        /// </summary>
        /// <returns>成功返回True，否则返回False</returns>
        protected virtual bool OnUnselect()
        {
            return true;
        }

        /// <summary>
        /// 当优惠确认的时候触发的操作
        /// </summary>
        /// <returns>成功返回True，否则返回False</returns>
        protected virtual bool OnConfirm()
        {
            return true;
        }

        /// <summary>
        /// 当优惠取消的时候触发的操作
        /// </summary>
        /// <returns>成功返回True，否则返回False</returns>
        protected virtual bool OnCancel()
        {
            return true;
        }

        /// <summary>
        /// 尝试选择会员
        /// </summary>
        /// <returns>如果会员为空，队当前会员状态不校验通过，返回False</returns>
        protected bool TrySelectCustomer()
        {
            // A UId of 0 counts as no customer, the same as null.
            if (this.Context.Customer == null || this.Context.Customer.UId == 0)
            {
                // Opens the customer selection. The context is checked again afterward because the
                // user may close it without choosing anyone.
                this.PaymentPageViewModel.CustomerEditViewModel.Select();
                if (this.Context.Customer == null || this.Context.Customer.UId == 0)
                {
                    return false;
                }
            }

            return true;
        }

        protected virtual bool OnClosePage()
        {
            return true;
        }

        /// <summary>
        /// 优惠方案在设置完成且前台可执行校验去设置结果是通过的
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public virtual bool HasBeenSet(out string msg)
        {
            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// Written only by Select and Unselect. It is the value Select returns.
        /// </summary>
        protected bool IsSelected { get; set; }

        protected internal PaymentCaculateContext Context { get; }

        /// <summary>
        /// Resolved through the page view model on each read, so it can be null. That is why
        /// callers above use the null-conditional operator.
        /// </summary>
        protected PaymentViewController Controller
        {
            get
            {
                return this.PaymentPageViewModel.Controller;
            }
        }

        #endregion

        /// <summary>
        /// 通过web接口联网校验优惠设置是否合法有效
        /// </summary>
        /// <returns>操作成功返回True，否则返回False</returns>
        public virtual bool OnlineVerification()
        {
            return true;
        }
    }
}
