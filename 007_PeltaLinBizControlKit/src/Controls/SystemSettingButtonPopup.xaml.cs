/*
 * A CheckBoxEx-derived control whose content comes from the XAML part loaded by
 * InitializeComponent. It adds a FunctionName string (default empty) and a PopupWidth (default
 * 400.0) as dependency properties that can be set or bound like any other.
 */
using PeltaLin.UIKit.Controls;
using System.Windows;

namespace PeltaLin.BizControlKit.Controls
{
    /// <summary>
    /// SystemSettingButtonPopup.xaml 的交互逻辑
    /// </summary>
    public partial class SystemSettingButtonPopup : CheckBoxEx
    {
        public static readonly DependencyProperty FunctionNameProperty = DependencyProperty.Register
            (
            "FunctionName", typeof(string), typeof(SystemSettingButtonPopup), new PropertyMetadata(string.Empty)
            );

        public string FunctionName
        {
            get { return (string)GetValue(FunctionNameProperty); }
            set { SetValue(FunctionNameProperty, value); }
        }

        /// <summary>
        /// Registered with plain PropertyMetadata and no layout options, so a change does not by
        /// itself request a new measure or arrange.
        /// </summary>
        public static readonly DependencyProperty PopupWidthProperty = DependencyProperty.Register
            (
            "PopupWidth", typeof(double), typeof(SystemSettingButtonPopup), new PropertyMetadata(400.0)
            );

        public double PopupWidth
        {
            get { return (double)GetValue(PopupWidthProperty); }
            set { SetValue(PopupWidthProperty, value); }
        }
        public SystemSettingButtonPopup()
        {
            // Loads the compiled XAML for this control; the visual content does not exist before
            // this call.
            InitializeComponent();
        }
    }
}
