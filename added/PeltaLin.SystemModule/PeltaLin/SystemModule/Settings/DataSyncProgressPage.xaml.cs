/*
 * Starts the selected sync once, on the first Loaded that has a DataSyncSelectorViewModel as
 * DataContext, and runs it on a worker task. Progress steps and the final result go back to the UI
 * thread through the dispatcher captured beforehand, since the view model and window are touched
 * only there. At the end it shows any message, sets the dialog result from the success flag and
 * closes the window.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.SystemModule.Settings
{
    /// <summary>
    /// Runs the data sync its DataSyncSelectorViewModel (DataContext) selects through the sync
    /// service, showing the steps; closes with DialogResult OK when the sync succeeded, Cancel
    /// otherwise.
    /// </summary>
    public partial class DataSyncProgressPage : WindowPage
    {
        private bool started;

        public DataSyncProgressPage()
        {
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as DataSyncSelectorViewModel;
            // Loaded can fire again when the page is shown again; the flag keeps a second sync
            // from starting.
            if (started || viewModel == null)
            {
                return;
            }
            started = true;
            // Captured on the UI thread so the worker task can post progress and the result back
            // to it.
            var dispatcher = Dispatcher;
            Task.Factory.StartNew(() =>
            {
                string message = null;
                bool success = false;
                try
                {
                    var syncServices = ObjectsContainer.GetObject<ISyncServices>(false);
                    if (syncServices == null)
                    {
                        // A missing service leaves success false, so the dialog ends with Cancel
                        // and shows this message.
                        message = "数据同步服务未加载";
                    }
                    else
                    {
                        success = syncServices.DoUpgradeSyncWithSyncGroupTypes(SecurityContext.Account, viewModel.SelectedSyncGroupTypes,
                            step => dispatcher.BeginInvoke(new Action(() => viewModel.ShowProgressStep(step))), out message);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception also ends with Cancel, showing the exception's message.
                    message = ex.Message;
                    LoggerFactory.GetLogger().ErrorAsync("数据同步失败：", ex);
                }
                dispatcher.BeginInvoke(new Action(() =>
                {
                    // An empty message keeps whatever text the view model already shows.
                    if (!string.IsNullOrEmpty(message))
                    {
                        viewModel.Message = message;
                    }
                    DialogResult = success ? PeltaLin.UIKit.Controls.MessageBoxResult.OK : PeltaLin.UIKit.Controls.MessageBoxResult.Cancel;
                    CloseWindow();
                }));
            });
        }
    }
}
