/*
 * A reusable control that exposes the typed remark text and a list of common remark options as
 * dependency properties for binding. When an option is clicked, focus returns to the input box.
 */
using PeltaLin.ShoppingcartModule.Remark.ViewModels;
using PeltaLin.UIKit.Controls;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.ShoppingcartModule.Remark.Views
{
    /// <summary>
    /// RemarkEditor.xaml 的交互逻辑
    /// </summary>
    public partial class RemarkEditor
    {
        /// <summary>
        /// Defaults to an empty string, so a control that is not bound starts with no text.
        /// </summary>
        public static readonly DependencyProperty InputRemarkProperty = DependencyProperty.Register("InputRemark", typeof(string), typeof(RemarkEditor), new PropertyMetadata(string.Empty));

        public string InputRemark
        {
            get { return (string)GetValue(InputRemarkProperty); }
            set { SetValue(InputRemarkProperty, value); }
        }

        /// <summary>
        /// Defaults to null, which shows no common options.
        /// </summary>
        public static readonly DependencyProperty CommonRemarksProperty = DependencyProperty.Register("CommonRemarks", typeof(IEnumerable<RemarkOption>), typeof(RemarkEditor), new PropertyMetadata(null));

        public IEnumerable<RemarkOption> CommonRemarks
        {
            get { return (IEnumerable<RemarkOption>)GetValue(CommonRemarksProperty); }
            set { SetValue(CommonRemarksProperty, value); }
        }

        public RemarkEditor()
        {
            InitializeComponent();
        }

        private void SelectOptionClick(object sender, RoutedEventArgs e)
        {
            // 点选常用备注后, 将光标置于文本框尾部
            Keyboard.Focus(InputBox);
            // The ?? covers a null remark by placing the caret at 0, while for "abc" the caret
            // goes to 3.
            InputBox.CaretIndex = InputRemark?.Length ?? 0;
        }
    }
}
