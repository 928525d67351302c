/*
 * Wraps a payment methods panel, a WPF FrameworkElement, and talks to it only through routed
 * events. CreateInstance raises a StoreOrderRequestPaymentEvent and builds a proxy only if a
 * handler put a panel on the args; otherwise it returns null. Each instance method creates an
 * event-args object, raises it on the panel and then reads back the fields a handler set.
 * RaiseEvent runs handlers before it returns, so the result is ready at once. Results start as
 * false or null, so a call that no handler answers reports failure or returns no config.
 */
using System;
using System.Windows;
using PeltaLin.UIKit.Controls;
using PeltaLin.Domain.Events;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Success starts false, so a change that no handler confirms counts as failed.
    /// </summary>
    public class ChangeOrderAmountEventArgs : RoutedEventArgs
    {
        public bool Success { get; set; } = false;

        /// <summary>
        /// The constructor ties the args to ChangeOrderAmountEvent, so callers cannot raise them
        /// under another event.
        /// </summary>
        public ChangeOrderAmountEventArgs(decimal newOrderAmount) : base(PaymentModuleProxy.ChangeOrderAmountEvent)
        {
            this.NewOrderAmount = newOrderAmount;
        }

        public string ErrorInfo { get; set; }

        public decimal NewOrderAmount { get; }
    }

    /// <summary>
    /// Same pattern as ChangeOrderAmountEventArgs, for setting the initial order amount.
    /// </summary>
    public class InitOrderEventArgs : RoutedEventArgs
    {
        public bool Success { get; set; } = false;

        public InitOrderEventArgs(decimal orderAmount) : base(PaymentModuleProxy.InitOrderEvent)
        {
            this.OrderAmount = orderAmount;
        }

        public string ErrorInfo { get; set; }

        public decimal OrderAmount { get; }
    }

    /// <summary>
    /// Success defaults to false; Context is for a handler to set, and StartRefund here reads only
    /// Success.
    /// </summary>
    public class StartRefundEventArgs : RoutedEventArgs
    {
        public StartRefundEventArgs() : base(PaymentModuleProxy.StartRefundEvent)
        {
        }

        public bool Success { get; set; }
        public IPaymentRefundCaculateContext Context { set; get; }
    }

    /// <summary>
    /// Same shape as StartRefundEventArgs, but with a concrete PaymentCaculateContext.
    /// </summary>
    public class StartPayEventArgs : RoutedEventArgs
    {
        public StartPayEventArgs() : base(PaymentModuleProxy.StartPayEvent)
        {
        }

        public bool Success { get; set; }
        public PaymentCaculateContext Context { set; get; }
    }

    /// <summary>
    /// Travels on a bubbling event; a handler reports the outcome through IsPaymentSuccessful,
    /// which starts false.
    /// </summary>
    public class QuickPaymentClickEventArgs : RoutedEventArgs
    {
        public bool IsPaymentSuccessful { set; get; } = false;

        public QuickPaymentClickEventArgs(int paymentCode) : base(PaymentModuleProxy.QuickPaymentClickEvent)
        {
            this.PaymentCode = paymentCode;
        }

        public int PaymentCode { get; }
    }
    /// <summary>
    /// The code is kept in a private field and exposed read-only as CustomCode.
    /// </summary>
    public class QuickCustomCouponClickEventArgs : RoutedEventArgs
    {

        private string code;

        public QuickCustomCouponClickEventArgs(string code) : base(PaymentModuleProxy.QuickCustomCouponClickEvent)
        {
            this.code = code;
        }

        public string CustomCode
        {
            get { return this.code; }
        }
    }
    public class PaymentModuleProxy
    {
        public static Func<int, bool> StartQuickPaymentCallback { get; set; }

        /// <summary>
        /// Wraps a native window handle in BaseWindowOwner and defers to the IWindowOwnerService
        /// overload.
        /// </summary>
        public static PaymentModuleProxy CreateInstance(
            PaymentCaculateContext context,
            PaymentEntrance entrance,
            IntPtr ownerHandle)
        {
            return CreateInstance(context, entrance, new BaseWindowOwner(ownerHandle));
        }

        /// <summary>
        /// Wraps a WPF Window in BaseWindowOwner and defers to the IWindowOwnerService overload.
        /// </summary>
        public static PaymentModuleProxy CreateInstance(
            PaymentCaculateContext context,
            PaymentEntrance entrance,
            Window owner)
        {
            return CreateInstance(context, entrance, new BaseWindowOwner(owner));
        }

        /// <summary>
        /// Shared by all overloads. A null owner is allowed: the args then keep their default owner
        /// handle and window.
        /// </summary>
        public static PaymentModuleProxy CreateInstance(
            PaymentCaculateContext context,
            PaymentEntrance entrance,
            IWindowOwnerService owner)
        {
            var args = new StoreOrderRequestPaymentArgs(context, entrance, false);

            if (owner != null)
            {
                args.OwnerHandle = owner.OwnerHandle;
                args.OwnerWindow = owner.OwnerWindow;
            }

            var paymentEvent = new StoreOrderRequestPaymentEvent();
            paymentEvent.RaiseEvent(args);

            // This check is needed because the constructor throws on a null panel.
            if (args.PaymentMethodsPanel != null)
            {
                return new PaymentModuleProxy(args.PaymentMethodsPanel);
            }

            return null;
        }

        /// <summary>
        /// The two quick-click events bubble, so they travel up from the element that raises them
        /// through its ancestors.
        /// </summary>
        public static readonly RoutedEvent QuickPaymentClickEvent =
            EventManager.RegisterRoutedEvent("QuickPaymentClick",
                                                RoutingStrategy.Bubble,
                                                typeof(QuickPaymentClickEventHandler),
                                                typeof(PaymentModuleProxy));

        public static readonly RoutedEvent QuickCustomCouponClickEvent =
            EventManager.RegisterRoutedEvent("QuickCustomCouponClick",
                                                RoutingStrategy.Bubble,
                                                typeof(QuickCustomCouponClickEventHandler),
                                                typeof(PaymentModuleProxy));


        /// <summary>
        /// Direct routing calls only handlers on the element that raises the event. The panel
        /// itself must therefore handle the StartRefund, StartPay, amount, config and InitOrder
        /// events.
        /// </summary>
        public static readonly RoutedEvent StartRefundEvent =
            EventManager.RegisterRoutedEvent("StartRefund",
                                                RoutingStrategy.Direct,
                                                typeof(StartRefundEventHandler),
                                                typeof(PaymentModuleProxy));

        public static readonly RoutedEvent StartPayEvent =
            EventManager.RegisterRoutedEvent("StartPay",
                                                RoutingStrategy.Direct,
                                                typeof(StartPayEventHandler),
                                                typeof(PaymentModuleProxy));

        public static readonly RoutedEvent ChangeOrderAmountEvent =
            EventManager.RegisterRoutedEvent("ChangeOrderAmount",
                                                RoutingStrategy.Direct,
                                                typeof(ChangeOrderAmountEventHandler),
                                                typeof(PaymentModuleProxy));

        /// <summary>
        /// Get and Set share one handler type and one args type; only the RoutedEvent tells them
        /// apart.
        /// </summary>
        public static readonly RoutedEvent GetPaymentModuleConfigEvent =
            EventManager.RegisterRoutedEvent("GetPaymentModuleConfig",
                                                RoutingStrategy.Direct,
                                                typeof(PaymentModuleConfigEventHandler),
                                                typeof(PaymentModuleProxy));

        public static readonly RoutedEvent SetPaymentModuleConfigEvent =
            EventManager.RegisterRoutedEvent("SetPaymentModuleConfig",
                                                RoutingStrategy.Direct,
                                                typeof(PaymentModuleConfigEventHandler),
                                                typeof(PaymentModuleProxy));

        public static readonly RoutedEvent InitOrderEvent =
            EventManager.RegisterRoutedEvent("InitOrder",
                                                RoutingStrategy.Direct,
                                                typeof(InitOrderEventHandler),
                                                typeof(PaymentModuleProxy));

        /// <summary>
        /// The setter is private and only the constructor assigns it, so once a proxy exists the
        /// panel is not null.
        /// </summary>
        public FrameworkElement PaymentMethodsPanel { get; private set; }

        /// <summary>
        /// Throws an ArgumentException with no message or parameter name when target is null.
        /// </summary>
        public PaymentModuleProxy(FrameworkElement target)
        {
            if (target == null)
            {
                throw new ArgumentException();
            }

            this.PaymentMethodsPanel = target;
        }

        /// <summary>
        /// Returns null when no handler fills PaymentModuleConfig on the args.
        /// </summary>
        public PaymentModuleConfig GetPaymentModuleConfig()
        {
            var eventArgs = new PaymentModuleConfigEventArgs(PaymentModuleProxy.GetPaymentModuleConfigEvent);

            this.PaymentMethodsPanel.RaiseEvent(eventArgs);

            return eventArgs.PaymentModuleConfig;
        }

        /// <summary>
        /// A null config returns at once and raises no event.
        /// </summary>
        public void SetPaymentModuleConfig(PaymentModuleConfig config)
        {
            if (config == null)
                return;

            var eventArgs = new PaymentModuleConfigEventArgs(config, PaymentModuleProxy.SetPaymentModuleConfigEvent);

            this.PaymentMethodsPanel.RaiseEvent(eventArgs);
        }

        /// <summary>
        /// The proxy sets no Context on the args; the panel's handler does all the work and sets
        /// Success, which stays false if nothing handles it.
        /// </summary>
        public bool StartPay()
        {
            var eventArgs = new StartPayEventArgs();

            this.PaymentMethodsPanel.RaiseEvent(eventArgs);

            return eventArgs.Success;
        }

        /// <summary>
        /// Same round trip as StartPay, using StartRefundEvent.
        /// </summary>
        public bool StartRefund()
        {
            var eventArgs = new StartRefundEventArgs();

            this.PaymentMethodsPanel.RaiseEvent(eventArgs);

            return eventArgs.Success;
        }

        /// <summary>
        /// msg is "" on success. On failure it takes ErrorInfo, which is null unless a handler set
        /// it. For example, if a handler sets Success false and ErrorInfo "x", the method returns
        /// false with msg "x".
        /// </summary>
        public bool ChageOrderAmount(decimal newOrderAmount, out string msg)
        {
            msg = "";

            var eventArgs = new ChangeOrderAmountEventArgs(newOrderAmount);

            this.PaymentMethodsPanel.RaiseEvent(eventArgs);

            if (eventArgs.Success)
            {
                return true;
            }
            else
            {
                msg = eventArgs.ErrorInfo;
                return false;
            }
        }

        /// <summary>
        /// Same contract as ChageOrderAmount, but it raises InitOrderEvent with the starting
        /// amount.
        /// </summary>
        public bool InitOrder(decimal orderAmount, out string msg)
        {
            msg = "";

            var eventArgs = new InitOrderEventArgs(orderAmount);

            this.PaymentMethodsPanel.RaiseEvent(eventArgs);

            if (eventArgs.Success)
            {
                return true;
            }
            else
            {
                msg = eventArgs.ErrorInfo;
                return false;
            }
        }
    }
}
