/*
 * Shows modal message dialogs and returns the user's answer. The Window and IntPtr overloads wrap
 * their owner in a BaseWindowOwner and forward to the IWindowOwnerService overloads. OKShow and
 * OKCancelShow take one of two paths. When the style key names a style whose target is
 * MultiOptionsMessageBoxWindowPage, the request is rebuilt as a list of options and sent to the
 * int-returning Show. Otherwise a MessageBoxWindowPage is created, styled, filled with text and
 * shown through NavigationWindowService.ShowDialogWindow. In both cases the answer is read once
 * ShowDialogWindow returns: from the page's DialogResult or from the context's selected index.
 */
using System.Windows;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// 消息窗体
    /// </summary>
    public static partial class MessageBox
    {
        /// <summary>
        /// 显示消息
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="message"></param>
        /// <param name="caption"></param>
        /// <param name="button"></param>
        /// <returns></returns>
        public static MessageBoxResult Show(IWindowOwnerService owner, string message, string caption, MessageBoxButton button)
        {
            // Only OK, OKCancel and YesNo are supported; any other button set throws.
            switch (button)
            {
                case MessageBoxButton.OK:
                    // Passing null for the caption and the style key keeps the page's default
                    // button text and the default OK style.
                    return OKShow(owner, message, caption, null, null);
                case MessageBoxButton.OKCancel:
                    // Both captions null, so the buttons keep the page's default texts, and the
                    // default OK/Cancel style is used.
                    return OKCancelShow(owner, message, caption, null, null, null);
                case MessageBoxButton.YesNo:
                    return YesNoShow(owner, message, caption);
                default:
                    throw new System.NotImplementedException();
            }

        }

        /// <summary>
        /// 显示消息
        /// </summary>
        /// <param name="owner">使用该窗体实例的父窗体实例信息</param>
        /// <param name="message">消息</param>
        /// <param name="caption">标题</param>
        /// <param name="button">按钮组合类型</param>
        /// <returns></returns>
        public static MessageBoxResult Show(Window owner, string message, string caption, MessageBoxButton button)
        {
            // The Window is wrapped so that every overload ends in the IWindowOwnerService
            // version.
            return Show(new BaseWindowOwner(owner), message, caption, button);
        }

        /// <summary>
        /// 显示消息
        /// </summary>
        /// <param name="owner">使用该窗体实例的父窗体实例信息</param>
        /// <param name="message">消息</param>
        /// <param name="caption">标题</param>
        /// <param name="button">按钮组合类型</param>
        /// <returns></returns>
        public static MessageBoxResult Show(System.IntPtr owner, string message, string caption, MessageBoxButton button)
        {
            // The handle is wrapped the same way as a Window, giving a single code path for both
            // kinds of owner.
            return Show(new BaseWindowOwner(owner), message, caption, button);
        }

        /// <summary>
        /// 显示OK按钮的消息窗体
        /// </summary>
        /// <param name="owner">父窗体实例</param>
        /// <param name="message">消息</param>
        /// <param name="caption">标题</param>
        /// <param name="okButtonCaption">OK按钮显示文本</param>
        /// <returns>返回MessageBoxResult.OK</returns>
        public static MessageBoxResult OKShow(IWindowOwnerService owner, string message, string caption, string okButtonCaption, string messageBoxPageStyleKey = null, double? width = null, double? height = null)
        {
            if (IsMultiOptionsMessageBoxStyle(messageBoxPageStyleKey))
            {
                // The multi-options form has one option, labelled with the given caption or "确定",
                // bound to Return.
                var selectedIndex = MessageBox.Show(owner, MultiOptionsMessageBoxContext.CreateMessage(caption, message, new MultiOptionsMessageBoxContext.OptionInfo
                {
                    OptionName = string.IsNullOrEmpty(okButtonCaption) ? "确定" : okButtonCaption,
                    KeyGesture = new System.Windows.Input.KeyGesture(System.Windows.Input.Key.Return),
                }), messageBoxPageStyleKey);
                // This path answers OK whatever index comes back. That matches the page path,
                // where an OK box also ends as OK however it is closed.
                return MessageBoxResult.OK;
            }

            MessageBoxWindowPage page = new MessageBoxWindowPage(MessageBoxButton.OK);

            // A blank key selects the default OK style. A key whose resource is a Style targeting
            // MessageBoxWindowPage or a subclass is applied as a resource reference. Any other
            // key, whether missing or aimed at another type, falls back to the default style
            // without an error.
            if (string.IsNullOrWhiteSpace(messageBoxPageStyleKey))
            {
                page.SetResourceReference(FrameworkElement.StyleProperty, DefaultStyle.MessageBox_OK);
            }
            else
            {
                Style style = Application.Current.TryFindResource(messageBoxPageStyleKey) as Style;

                if (style != null && typeof(MessageBoxWindowPage).IsAssignableFrom(style.TargetType))
                {
                    page.SetResourceReference(FrameworkElement.StyleProperty, messageBoxPageStyleKey);
                }
                else
                {
                    page.SetResourceReference(FrameworkElement.StyleProperty, DefaultStyle.MessageBox_OK);
                }
            }

            // An empty caption keeps the dependency property default "确定".
            if (string.IsNullOrEmpty(okButtonCaption) == false)
            {
                page.OKButtonCaption = okButtonCaption;
            }

            // A null width or height sets no local value, so the size from the style stays in
            // effect.
            if (width != null)
            {
                page.Width = width.Value;
            }

            if (height != null)
            {
                page.Height = height.Value;
            }

            page.SetMessage(message);

            page.SetTitle(caption);

            page.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            INavigationWindowService navigationWindowService;

            NavigationWindowService.ShowDialogWindow(page, owner, out navigationWindowService);

            // For an OK box, OnWindowClosed forces DialogResult to OK, so this returns OK however
            // the window was closed.
            return page.DialogResult;
        }

        /// <summary>
        /// 显示OK按钮的消息窗体
        /// </summary>
        /// <param name="owner">窗体拥有者</param>
        /// <param name="message">消息</param>
        /// <param name="caption">标题</param>
        /// <param name="okButtonCaption">OK按钮显示文本</param>
        /// <returns>返回MessageBoxResult.OK</returns>
        public static MessageBoxResult OKShow(Window owner, string message, string caption, string okButtonCaption = null, string messageBoxPageStyleKey = null, double? width = null, double? height = null)
        {
            return OKShow(new BaseWindowOwner(owner), message, caption, okButtonCaption, messageBoxPageStyleKey, width, height);
        }

        /// <summary>
        /// 显示OKCancel按钮的消息窗体
        /// </summary>
        /// <param name="owner">父窗体实例</param>
        /// <param name="message">消息</param>
        /// <param name="caption">标题</param>
        /// <param name="okButtonCaption">OK按钮显示文本</param>
        /// <param name="cancelButtonCaption">Cancel按钮显示文本</param>
        /// <returns>OK按钮返回MessageBoxResult.OK，Cancel按钮或窗体关闭返回MessageBoxResult.Cancel</returns>
        public static MessageBoxResult OKCancelShow(Window owner, string message, string caption, string okButtonCaption = null, string cancelButtonCaption = null, string messageBoxPageStyleKey = null)
        {
            return OKCancelShow(new BaseWindowOwner(owner), message, caption, okButtonCaption, cancelButtonCaption, messageBoxPageStyleKey);
        }

        /// <summary>
        /// 显示OKCancel按钮的消息窗体
        /// </summary>
        /// <param name="owner">父窗体实例</param>
        /// <param name="message">消息</param>
        /// <param name="caption">标题</param>
        /// <param name="okButtonCaption">OK按钮显示文本</param>
        /// <param name="cancelButtonCaption">Cancel按钮显示文本</param>
        /// <returns>OK按钮返回MessageBoxResult.OK，Cancel按钮或窗体关闭返回MessageBoxResult.Cancel</returns>
        public static MessageBoxResult OKCancelShow(IWindowOwnerService owner, string message, string caption, string okButtonCaption, string cancelButtonCaption, string messageBoxPageStyleKey = null)
        {
            if (IsMultiOptionsMessageBoxStyle(messageBoxPageStyleKey))
            {
                // The options are ordered Cancel at index 0 and OK at index 1, and OK is also
                // bound to Return.
                var selectedIndex = MessageBox.Show(owner, MultiOptionsMessageBoxContext.CreateMessage(caption, message, new MultiOptionsMessageBoxContext.OptionInfo
                {
                    OptionName = string.IsNullOrEmpty(cancelButtonCaption) ? "取消" : cancelButtonCaption,
                }, new MultiOptionsMessageBoxContext.OptionInfo
                {
                    OptionName = string.IsNullOrEmpty(okButtonCaption) ? "确定" : okButtonCaption,
                    KeyGesture = new System.Windows.Input.KeyGesture(System.Windows.Input.Key.Return),
                }), messageBoxPageStyleKey);


                // Only index 1 counts as OK. Index 0, the documented -2 for the cancel button, and
                // any other value all map to Cancel.
                if (selectedIndex == 1)
                {
                    return MessageBoxResult.OK;
                }

                return MessageBoxResult.Cancel;
            }

            MessageBoxWindowPage page = new MessageBoxWindowPage(MessageBoxButton.OKCancel);

            // The same style rules as in OKShow apply, with the OK/Cancel default style as the
            // fallback.
            if (string.IsNullOrWhiteSpace(messageBoxPageStyleKey))
            {
                page.SetResourceReference(FrameworkElement.StyleProperty, DefaultStyle.MessageBox_OKCancel);
            }
            else
            {
                Style style = Application.Current.TryFindResource(messageBoxPageStyleKey) as Style;

                if (style != null && typeof(MessageBoxWindowPage).IsAssignableFrom(style.TargetType))
                {
                    page.SetResourceReference(FrameworkElement.StyleProperty, messageBoxPageStyleKey);
                }
                else
                {
                    page.SetResourceReference(FrameworkElement.StyleProperty, DefaultStyle.MessageBox_OKCancel);
                }
            }

            // Empty captions keep the defaults "确定" and "取消".
            if (string.IsNullOrEmpty(okButtonCaption) == false)
            {
                page.OKButtonCaption = okButtonCaption;
            }

            if (string.IsNullOrEmpty(cancelButtonCaption) == false)
            {
                page.CancelButtonCaption = cancelButtonCaption;
            }

            page.SetMessage(message);

            page.SetTitle(caption);

            page.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            INavigationWindowService navigationWindowService;

            NavigationWindowService.ShowDialogWindow(page, owner, out navigationWindowService);

            // OK comes from the OK command. Cancel comes from the cancel command, Escape, or
            // closing the window without choosing, because OnWindowClosed turns None into Cancel.
            return page.DialogResult;
        }

        /// <summary>
        /// 显示MultiOptionsMessageBox对象
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="multiOptionsMessageBoxContext"></param>
        /// <param name="multiOptionsMessageBoxPageStyleKey">MultiOptionsMessageBoxWindowPage样式资源键</param>
        /// <returns>-1：multiOptionsMessageBoxContext为空，-2：点击取消按钮，其他数值：选择的选项索引</returns>
        public static int Show(Window owner, MultiOptionsMessageBoxContext multiOptionsMessageBoxContext, string multiOptionsMessageBoxPageStyleKey)
        {
            return Show(new BaseWindowOwner(owner), multiOptionsMessageBoxContext, multiOptionsMessageBoxPageStyleKey);
        }

        /// <summary>
        /// 显示MultiOptionsMessageBox对象
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="multiOptionsMessageBoxContext"></param>
        /// <param name="multiOptionsMessageBoxPageStyleKey">MultiOptionsMessageBoxWindowPage样式资源键</param>
        /// <returns>-1：multiOptionsMessageBoxContext为空，-2：点击取消按钮，其他数值：选择的选项索引</returns>
        public static int Show(IWindowOwnerService owner, MultiOptionsMessageBoxContext multiOptionsMessageBoxContext, string multiOptionsMessageBoxPageStyleKey)
        {
            // A null context returns -1 without showing any window.
            if (multiOptionsMessageBoxContext == null)
            {
                return -1;
            }

            // Unlike OKShow and OKCancelShow, an unsuitable non-blank key is not quietly replaced.
            // A missing resource or a style aimed at another type throws ArgumentException.
            if (string.IsNullOrWhiteSpace(multiOptionsMessageBoxPageStyleKey) == false && IsMultiOptionsMessageBoxStyle(multiOptionsMessageBoxPageStyleKey) == false)
            {
                throw new System.ArgumentException("仅支持MultiOptionsMessageBoxWindowPage控件的样式");
            }

            MultiOptionsMessageBoxWindowPage page = new MultiOptionsMessageBoxWindowPage(multiOptionsMessageBoxContext);

            // An empty key selects the default multi-options style; any other key is referenced as
            // given.
            page.SetResourceReference(FrameworkElement.StyleProperty, string.IsNullOrEmpty(multiOptionsMessageBoxPageStyleKey) ? DefaultStyle.MultiOptionsMessageBox : multiOptionsMessageBoxPageStyleKey);

            page.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // Width and height are applied only when positive, so null, zero or negative values
            // leave the style's size in effect.
            if (multiOptionsMessageBoxContext.MessageBoxWidth.HasValue && multiOptionsMessageBoxContext.MessageBoxWidth.Value > 0)
            {
                page.Width = multiOptionsMessageBoxContext.MessageBoxWidth.Value;
            }

            if (multiOptionsMessageBoxContext.MessageBoxHeight.HasValue && multiOptionsMessageBoxContext.MessageBoxHeight.Value > 0)
            {
                page.Height = multiOptionsMessageBoxContext.MessageBoxHeight.Value;
            }
            INavigationWindowService navigationWindowService;

            NavigationWindowService.ShowDialogWindow(page, owner, out navigationWindowService);

            // The answer is read from the context object rather than from the page, so the context
            // is what carries the selection out of the dialog.
            return multiOptionsMessageBoxContext.SelectedOptionIndex;
        }

        /// <summary>
        /// 是否是附加了"MultiOptionsMessageBox"样式的资源
        /// </summary>
        /// <param name="styleResourceKey"></param>
        /// <returns></returns>
        private static bool IsMultiOptionsMessageBoxStyle(string styleResourceKey)
        {
            // Returns true only for a non-blank key that resolves to a Style whose TargetType is
            // MultiOptionsMessageBoxWindowPage or derives from it. A missing resource, a resource
            // that is not a Style, or a null TargetType all give false.
            if (string.IsNullOrWhiteSpace(styleResourceKey) == false)
            {
                Style style = Application.Current.TryFindResource(styleResourceKey) as Style;

                if (style != null)
                {
                    if (typeof(MultiOptionsMessageBoxWindowPage).IsAssignableFrom(style.TargetType))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
