/*
 * Scale rule management view. Its constructor initializes the XAML components and then sets a new
 * ScaleRuleViewModel as the DataContext.
 */
using PeltaLin.ScaleTool.ViewModels;
using PeltaLin.UIKit.Controls;
using System.Windows;

namespace PeltaLin.ScaleTool.Views
{
    /// <summary>
    /// 称重规则管理界面
    /// </summary>
    public partial class ScaleRuleView : UserControlEx
    {
        public ScaleRuleView()
        {
            InitializeComponent();
            this.DataContext = new ScaleRuleViewModel();
        }
    }
}
