/*
 * Code-behind for a price tag control that builds and binds its own view model. The model's close
 * command is wired to close the hosting window, and the Escape key is registered to run that same
 * command.
 */
using PeltaLin.Core;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.LabelPriceTagModule;
using PeltaLin.Domain.Objects;

namespace PosTouch.Views.ChildViews.Print.LablePriceTag
{
    /// <summary>
    /// LabelPriceTagView.xaml 的交互逻辑
    /// </summary>
    public partial class LabelPriceTagView : UserControl
    {
        public LabelPriceTagView()
        {
            InitializeComponent();
            var viewModel = new LabelPriceTagViewModel(null);
            // The null-conditional call does nothing when the control is not inside a window.
            viewModel.CloseCommand = new ActionCommand(obj => Window.GetWindow(this)?.Close());
            this.DataContext = viewModel;

            AppHotKeyManager newHotKeyManager = new AppHotKeyManager(this, 3);
            // Escape runs the same command object set just above, so it closes the window exactly
            // as the close command does.
            newHotKeyManager.RegisterHotKey(HotKeyActionType.KEY_ESCAPE, viewModel.CloseCommand, null);
        }
    }
}
