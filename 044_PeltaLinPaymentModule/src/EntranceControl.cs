/*
 * Base for per-entrance rules on the payment page. InitPaymentModule raises RequestInitComponent
 * and then runs the overridable InitPaymentModuleCore. InitComponent first sets a component's
 * IsEnabled from CheckEntranceIsEnabled and then runs InitComponentCore, so subclasses can hide,
 * disable or adjust each component. The base allows everything and changes nothing.
 * GetEntranceControl resolves a subclass by entrance name and falls back to
 * IndustryVersionEntranceControl.
 */
using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Core;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 弹出结算界面时，不同入口的控制器对象
    /// 通过结算界面可用选择入口的变化，限制其他子组件在某种入口的特定行为
    /// </summary>
    public class EntranceControl
    {
        #region 事件
        /// <summary>
        /// 请求初始化购物车界面
        /// </summary>
        internal event EventHandler RequestInitComponent;
        #endregion

        #region 方法

        /// <summary>
        /// 初始化结算界面
        /// </summary>
        internal void InitPaymentModule(PaymentPageViewModel paymentPageViewModel)
        {
            // Throws before any event or core work, so subscribers and overrides never run for a
            // missing page.
            if (paymentPageViewModel == null)
            {
                throw new ArgumentNullException(nameof(paymentPageViewModel));
            }
            //请求初始化购物车区
            if (RequestInitComponent != null)
            {
                // Component initialization requests are raised before the page-level core settings
                // are applied.
                RequestInitComponent(this, EventArgs.Empty);
            }

            //初始化界面
            this.InitPaymentModuleCore(paymentPageViewModel);
        }

        //初始化结算界面核心方法
        protected virtual void InitPaymentModuleCore(PaymentPageViewModel paymentPageViewModel)
        { }

        /// <summary>
        /// 初始化结算界面中的某组件
        /// </summary>
        internal void InitComponent(ComponentViewModel obj)
        {
            // IsEnabled is assigned before InitComponentCore, so the core step sees the already
            // computed enabled state.
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            //组件是否可用
            obj.IsEnabled = this.CheckEntranceIsEnabled(obj);
            //初始化组件
            this.InitComponentCore(obj);
        }

        //初始化组件核心方法
        protected virtual void InitComponentCore(ComponentViewModel obj)
        { }

        /// <summary>
        /// 用于检查组件是否可用
        /// 默认全部可用
        /// </summary>
        public bool CheckEntranceIsEnabled(ComponentViewModel obj)
        {
            string message;
            // The message overload's text is discarded here, and only the boolean is used.
            return this.CheckEntranceIsEnabled(obj, out message);
        }
        /// <summary>
        /// 检查入口是否可用
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public virtual bool CheckEntranceIsEnabled(ComponentViewModel obj, out string msg)
        {
            // By default the message is empty and every component is enabled.
            msg = string.Empty;
            return true;
        }
        #endregion

        public static EntranceControl GetEntranceControl(PaymentEntrance entrance)
        {
            // The lookup key is the enum member's name, for example
            // PaymentEntrance.PrePaymentModify becomes "PrePaymentModify".
            var instance = InstanceFactory.Current.GetInstance<EntranceControl>(entrance.ToString(), true, null);
            if (instance == null)
            {
                // When no control is registered for the entrance, callers still get the
                // industry-version defaults.
                instance = new IndustryVersionEntranceControl();
            }
            return instance;
        }
    }
}
