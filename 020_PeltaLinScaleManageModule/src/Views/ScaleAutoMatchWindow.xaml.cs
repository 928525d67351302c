/*
 * Code-behind that creates the auto-match view model, binds it as DataContext, and centres the
 * window on its owner. Window closing is forwarded to the view model, and the view model is
 * disposed once the window has closed.
 */
using System;
using System.ComponentModel;
using System.Windows;
using PeltaLin.ScaleManageModule.ViewModels;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.ScaleManageModule.Views
{
    public partial class ScaleAutoMatchWindow : WindowEx
    {
        private readonly ScaleAutoMatchViewModel viewModel;

        public ScaleAutoMatchWindow(Action onMatchedApplied)
        {
            InitializeComponent();

            // The owner is passed as a factory, so a new BaseWindowOwner wrapping this window is
            // made on each call.
            viewModel = new ScaleAutoMatchViewModel(
                onMatchedApplied,
                CloseWindowByCommand,
                () => new BaseWindowOwner(this));

            DataContext = viewModel;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Closing += ScaleAutoMatchWindow_Closing;
            Closed += ScaleAutoMatchWindow_Closed;
        }

        private void CloseWindowByCommand()
        {
            Close();
        }

        private void ScaleAutoMatchWindow_Closing(object sender, CancelEventArgs e)
        {
            viewModel.HandleWindowClosing();
        }

        private void ScaleAutoMatchWindow_Closed(object sender, EventArgs e)
        {
            // Closed fires after Closing, so HandleWindowClosing always runs before Dispose.
            viewModel.Dispose();
        }
    }
}
