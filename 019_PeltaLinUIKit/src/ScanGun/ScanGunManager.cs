/*
 * Exposes scan-gun input to WPF elements as two routed events, a tunneling PreviewScanCode and a
 * bubbling ScanCode, plus attached properties that switch listening on. A change to InputMode, or
 * setting EnableListener to true, passes a new ListenScanGunBehavior to AddUniqueBehavior on the
 * FrameworkElement. ShouldInitScanGun reports whether either property asks for scanning on an
 * object. The class keeps no instance state, and its device-registration methods forward straight
 * to static ScanGunDevice members. RaiseScanCodeEvent is an obsolete attached property with no
 * change callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.UIKit.ScanGun
{
    /// <summary>
    /// 扫码枪管理
    /// </summary>
    public class ScanGunManager
    {
        #region PreviewScanCode 隧道事件
        /// <summary>
        /// 隧道事件 预览 
        /// </summary>
        public static readonly RoutedEvent PreviewScanCodeEvent = EventManager.RegisterRoutedEvent("PreviewScanCode", RoutingStrategy.Tunnel, typeof(ScanCodeRoutedEventHandler), typeof(ScanGunManager));

        /// <summary>
        /// 预览事件
        /// </summary>
        /// <param name="element">元素</param>
        /// <param name="handler">处理程序</param>
        public static void AddPreviewScanCodeHandler(UIElement element, ScanCodeRoutedEventHandler handler)
        {
            // This Add/Remove{Event}Handler pair is the static-method shape XAML needs to attach
            // ScanGunManager.PreviewScanCode on any UIElement. Null arguments throw straight to
            // the caller, since nothing here catches them.
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }
            if (handler == null)
            {
                throw new ArgumentNullException(nameof(handler));
            }
            // Because the event tunnels, handlers on ancestors run before handlers on the element
            // it is raised on. A container can therefore inspect a scan, or mark it handled,
            // first.
            element.AddHandler(PreviewScanCodeEvent, handler);
        }

        /// <summary>
        /// 预览事件
        /// </summary>
        /// <param name="element">元素</param>
        /// <param name="handler">处理程序</param>
        public static void RemovePreviewScanCodeHandler(UIElement element, ScanCodeRoutedEventHandler handler)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }
            if (handler == null)
            {
                throw new ArgumentNullException(nameof(handler));
            }
            // Removal needs the same routed event and a handler equal to the one added; otherwise
            // the earlier subscription stays in place.
            element.RemoveHandler(PreviewScanCodeEvent, handler);
        }
        #endregion

        #region ScanCode 冒泡事件
        /// <summary>
        /// 冒泡事件 
        /// </summary>
        public static readonly RoutedEvent ScanCodeEvent = EventManager.RegisterRoutedEvent("ScanCode", RoutingStrategy.Bubble, typeof(ScanCodeRoutedEventHandler), typeof(ScanGunManager));

        /// <summary>
        /// 扫码事件
        /// </summary>
        /// <param name="element">元素</param>
        /// <param name="handler">处理程序</param>
        public static void AddScanCodeHandler(UIElement element, ScanCodeRoutedEventHandler handler)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }
            if (handler == null)
            {
                throw new ArgumentNullException(nameof(handler));
            }
            // The bubbling event travels from the source element up through its ancestors. A
            // window-level handler therefore sees scans from any child unless one of them marks
            // the scan handled.
            element.AddHandler(ScanCodeEvent, handler);
        }

        /// <summary>
        /// 扫码事件
        /// </summary>
        /// <param name="element">元素</param>
        /// <param name="handler">处理程序</param>
        public static void RemoveScanCodeHandler(UIElement element, ScanCodeRoutedEventHandler handler)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }
            if (handler == null)
            {
                throw new ArgumentNullException(nameof(handler));
            }
            // The null rules match the add method, so cleanup code must pass the original non-null
            // element and handler.
            element.RemoveHandler(ScanCodeEvent, handler);
        }
        #endregion

        #region  InputMode

        /// <summary>
        /// 输入模式
        /// </summary>
        public static readonly DependencyProperty InputModeProperty = DependencyProperty.RegisterAttached("InputMode", typeof(ScanGunInputMode), typeof(ScanGunManager), new PropertyMetadata(ScanGunInputMode.None, OnInputModeChanged));

        /// <summary>
        /// 获取输入模式
        /// </summary>
        /// <param name="obj">元素</param>
        /// <returns></returns>
        public static ScanGunInputMode GetInputMode(DependencyObject obj)
        {
            // An element that never set the property reads the registered default,
            // ScanGunInputMode.None.
            return (ScanGunInputMode)obj.GetValue(InputModeProperty);
        }

        /// <summary>
        /// 设置输入模式
        /// </summary>
        /// <param name="obj">元素</param>
        /// <param name="value">输入模式</param>
        public static void SetInputMode(DependencyObject obj, ScanGunInputMode value)
        {
            obj.SetValue(InputModeProperty, value);
        }

        /// <summary>
        /// 属性改变
        /// </summary>
        /// <param name="d">依赖对象</param>
        /// <param name="e">属性改变</param>
        private static void OnInputModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // WPF calls this only when the effective value changes. The callback ignores the new
            // value, so any change, even back to None, passes another ListenScanGunBehavior to
            // AddUniqueBehavior. Elements that are not a FrameworkElement are skipped without any
            // message.
            var element = d as FrameworkElement;
            if (element is null) return;
            element.AddUniqueBehavior(new ListenScanGunBehavior());
        }
        #endregion

        #region EnableListener 启用监听与否行为属性

        /// <summary>
        /// 启用监听与否行为属性 对象必须是IsKeyboardFocusWithin
        /// </summary>
        internal static readonly DependencyProperty EnableListenerProperty = DependencyProperty.RegisterAttached("EnableListener", typeof(bool), typeof(ScanGunManager), new PropertyMetadata(false, OnEnableListenerChanged));

        /// <summary>
        /// 获取启用监听与否行为属性
        /// </summary>
        /// <param name="obj">依赖对象</param>
        /// <returns></returns>
        public static bool GetEnableListener(DependencyObject obj)
        {
            // The default is false, so for elements that never set this property,
            // ShouldInitScanGun depends only on InputMode.
            return (bool)obj.GetValue(EnableListenerProperty);
        }

        /// <summary>
        /// 设置启用监听与否行为属性
        /// </summary>
        /// <param name="obj">依赖对象</param>
        /// <param name="value">是否启用监听</param>
        public static void SetEnableListener(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableListenerProperty, value);
        }

        /// <summary>
        /// 启用监听与否行为属性改变
        /// </summary>
        /// <param name="d">依赖对象</param>
        /// <param name="e">属性改变</param>
        private static void OnEnableListenerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            // Only a change to true passes a behavior on. Setting false returns here, and nothing
            // in this method detaches a behavior already added.
            if(!(e.NewValue is bool) || !(bool)e.NewValue)
            {
                return;
            }
            var element = d as FrameworkElement;
            if (element is null) return;
            // Both this method and OnInputModeChanged create a fresh ListenScanGunBehavior for
            // AddUniqueBehavior, so an element that sets both properties makes two such calls.
            element.AddUniqueBehavior(new ListenScanGunBehavior());
        }
        #endregion

        /// <summary>
        /// 判断给定的 DependencyObject 是否需要初始化扫描枪功能
        /// </summary>
        /// <param name="obj">要检查的 DependencyObject 实例</param>
        /// <returns>如果需要初始化扫描枪功能，则返回 true，否则返回 false</returns>
        internal static bool ShouldInitScanGun(DependencyObject obj)
        {
            // A null object answers false. Otherwise either property is enough: InputMode None
            // with EnableListener true returns true, and both at their defaults return false.
            if (obj == null)
            {
                return false;
            }

            // 判断扫描枪的输入模式是否为非 None，或者是否启用了监听器，满足一个条件即可初始化扫描枪功能
            return GetInputMode(obj) != ScanGunInputMode.None || GetEnableListener(obj);
        }

        #region RaiseScanCodeEvent 是否产生扫码事件行为属性1.1出现的已标记过时

        /// <summary>
        /// 是否产生扫码事件行为属性
        /// </summary>
        [Obsolete]
        public static readonly DependencyProperty RaiseScanCodeEventProperty = DependencyProperty.RegisterAttached("RaiseScanCodeEvent", typeof(bool), typeof(ScanGunManager), new PropertyMetadata(true));

        /// <summary>
        /// 获取是否产生扫码事件行为属性
        /// </summary>
        /// <param name="obj">依赖对象</param>
        /// <returns></returns>
        [Obsolete]
        public static bool GetRaiseScanCodeEvent(DependencyObject obj)
        {
            // The default is true, and no change callback is registered, so setting this runs no
            // code in this class.
            return (bool)obj.GetValue(RaiseScanCodeEventProperty);
        }

        /// <summary>
        /// 设置是否产生扫码事件行为属性
        /// </summary>
        /// <param name="obj">依赖对象</param>
        /// <param name="value">是否产生扫码事件</param>
        [Obsolete]
        public static void SetRaiseScanCodeEvent(DependencyObject obj, bool value)
        {
            obj.SetValue(RaiseScanCodeEventProperty, value);
        }
        #endregion

        #region 已标记为即将过时
        /// <summary>
        /// 添加纯键盘已知设备。这些设备被接受为键盘，不管与扫描枪设备集合是否有冲突
        /// </summary>
        /// <param name="devicePath">设备路径 如：2.2.1.1</param>
        public static void AddKeyboardKnownDevice(string devicePath)
        {
            // This method and the ones below keep no state here; each passes its arguments
            // unchanged to the matching static ScanGunDevice method.
            ScanGunDevice.AddKeyboardKnownDevice(devicePath);
        }

        /// <summary>
        /// 添加已知扫码枪设备
        /// </summary>
        /// <param name="devicePath">扫码枪设备的路径</param>
        public static void AddScanGunKnownDevice(string devicePath)
        {
            ScanGunDevice.AddScanGunKnownDevice(devicePath);
        }

        /// <summary>
        /// 设置扫描码转换器设备，用于指定特定厂商和产品的扫描码转换逻辑
        /// </summary>
        /// <param name="vendorId">厂商 ID</param>
        /// <param name="productId">产品 ID</param>
        /// <param name="scanCodeConverter">扫描码转换器的委托</param>
        /// <param name="directInputTerminator">直接输入的终结符</param>
        public static void SetScanCodeConverterDevice(string vendorId, string productId, Func<string, string> scanCodeConverter, char directInputTerminator)
        {
            // Set and Add take identical arguments; how they differ is decided inside
            // ScanGunDevice.
            ScanGunDevice.SetScanCodeConverterDevice(vendorId, productId, scanCodeConverter, directInputTerminator);
        }

        /// <summary>
        /// 添加扫描码转换器设备，用于指定特定厂商和产品的扫描码转换逻辑
        /// </summary>
        /// <param name="vendorId">厂商 ID</param>
        /// <param name="productId">产品 ID</param>
        /// <param name="scanCodeConverter">扫描码转换器的委托</param>
        /// <param name="directInputTerminator">直接输入的终结符</param>
        public static void AddScanCodeConverterDevice(string vendorId, string productId, Func<string, string> scanCodeConverter, char directInputTerminator)
        {
            ScanGunDevice.AddScanCodeConverterDevice(vendorId, productId, scanCodeConverter, directInputTerminator);
        }

        /// <summary>
        /// 添加多个已知扫码枪设备到集合中
        /// </summary>
        /// <param name="scanGunDevices">要添加的已知扫码枪设备信息数组</param>
        public static void AddKnownDevice(params DeviceInfo[] scanGunDevices)
        {
            // The params array lets callers pass any number of DeviceInfo entries, or none, in one
            // call, and the array is passed on as it is.
            ScanGunDevice.AddKnownDevice(scanGunDevices);
        }

        /// <summary>
        /// 从集合中移除多个已知扫码枪设备
        /// </summary>
        /// <param name="scanGunDevices">要移除的已知扫码枪设备信息数组</param>
        public static void RemoveKnownDevice(params DeviceInfo[] scanGunDevices)
        {
            ScanGunDevice.RemoveKnownDevice(scanGunDevices);
        }
        #endregion
    }
}
