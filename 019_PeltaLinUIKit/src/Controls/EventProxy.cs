/*
 * Attaches an event-to-command handler to a control created by ControlLoaderKey. Init finds the
 * routed event named EventName on the control's type and adds one shared handler. When Command is
 * set, Init also stores Command and CommandParameter on the control as attached properties, either
 * bound or as converted values. When the event fires, Event subscribers run first; if none marks
 * it handled, the ICommand read from the sender's attached property is run through
 * CommandExecutor.
 */
using System;
using System.Text;
using PeltaLin.UIKit.Util;
using System.Windows.Input;
using System.Windows.Data;
using System.Windows;
using System.Windows.Markup;
using PeltaLin.UIKit.Common;
using System.Globalization;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// 事件处理的代理类，定义后可以即使处理事件
    /// </summary>
    public class EventProxy : MarkupExtension, IControlProxy
    {
        private RoutedEventHandler routedEventHandler;

        /// <summary>
        /// 创建类的实例
        /// </summary>
        public EventProxy()
        {
            // One delegate instance is created per proxy and reused for every control this proxy
            // is added to.
            routedEventHandler = OnRaised;
        }
        
        /// <summary>
        /// 事件被触发的时候
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">相应的基本参数</param>
        private void OnRaised(object sender, RoutedEventArgs e)
        {
            var handler = Event;
            if (handler != null)
            {
                handler(sender, e);
            }
            // A subscriber to Event can set Handled to suppress running the command.
            if (e.Handled)
            {
                return;
            }
            // In WPF the sender is the element the handler was added to, so the command is read
            // from the control Init configured.
            var source = sender as FrameworkElement;
            if (source != null)
            {
                var cmd = source.GetValue(CommandProperty) as ICommand;
                var cmdParam = source.GetValue(CommandParameterProperty);
                // An attached value that is not an ICommand is silently ignored.
                if (cmd != null)
                {
                    CommandExecutor.RunCommand(cmd, cmdParam);
                }
            }
        }

        /// <summary>
        /// 截取的事件名称
        /// </summary>
        public string EventName { get; set; }

        /// <summary>
        /// UI响应后要执行的命令
        /// </summary>
        public object Command { get; set; }

        /// <summary>
        /// 执行命令是传递的参数
        /// </summary>
        public object CommandParameter { get; set; }

        /// <summary>
        /// 事件响应的时候触发的事件
        /// </summary>
        public event RoutedEventHandler Event;

        /// <summary>
        /// 初始化代理
        /// </summary>
        /// <param name="loaderKey">相应的包装了的类</param>
        /// <param name="ctrl">代理要操作的控件</param>
        /// <param name="parent">控件要添加到的子控件</param>
        public void Init(ControlLoaderKey loaderKey, UIElement ctrl, FrameworkElement parent)
        {
            if (ctrl == null || loaderKey == null)
                return;

            // Returns null when no event of that name is found or the key has created no control
            // yet; then no handler is added and no command is stored.
            var routedEvent = loaderKey.GetControlRoutedEvent(EventName);
            if (routedEvent != null)
            {
                ctrl.AddHandler(routedEvent, routedEventHandler);
                if (Command != null)
                {
                    SetProperty(ctrl as FrameworkElement, CommandProperty, Command);
                    SetProperty(ctrl as FrameworkElement, CommandParameterProperty, CommandParameter);
                }
            }
        }

        private void SetProperty(System.Windows.FrameworkElement ctrl, DependencyProperty dp, object data)
        {
            // A Binding is attached so that it resolves against the control's own DataContext.
            if (data is Binding)
            {
                var binding = data as Binding;
                BindingOperations.SetBinding(ctrl, dp, binding);
            }
            else
            {
                // Other values are converted to the property's type and applied with
                // SetCurrentValue, which changes the effective value without replacing any
                // existing binding.
                var converter = new ObjectDependencyPropertyConverter(dp.PropertyType);
                object result = converter.Convert(data, dp.PropertyType, null, CultureInfo.InvariantCulture);
                ctrl.SetCurrentValue(dp, result);
            }
        }

        /// <summary>
        /// 返回本身
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
        
        /// <summary>
        /// 命令依赖属性
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached("Command", typeof(object), typeof(EventProxy), new PropertyMetadata(null));
        
        /// <summary>
        /// 命令参数依赖属性
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.RegisterAttached("CommandParameter", typeof(object), typeof(EventProxy), new PropertyMetadata(null));
    }
}
