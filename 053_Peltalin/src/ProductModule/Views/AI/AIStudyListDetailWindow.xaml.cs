/*
 * Dialog that shows one AIProductImageGroup: the group passed to the constructor becomes the
 * DataContext for the XAML bindings, and there is no other logic.
 */
using PeltaLin.Core;
using PeltaLin.ProductModule.ViewModels.AI;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.ProductModule.Views.AI
{
    /// <summary>
    /// AIStudyListDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AIStudyListDetailWindow : WindowEx
    {
        public AIStudyListDetailWindow(AIProductImageGroup aIProductImageGroup)
        {
            InitializeComponent();
            this.DataContext = aIProductImageGroup;
        }
    }
}
