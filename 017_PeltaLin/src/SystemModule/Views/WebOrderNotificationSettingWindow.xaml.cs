/*
 * Dialog for the web-order notification switches. The constructor builds a
 * WebOrderNotificationSettingViewModel, which loads stored settings at once, and binds it. A
 * successful save closes the window with IsSaved true, a failed one shows the returned message and
 * keeps the window open, and cancel closes with IsSaved false.
 */
using PeltaLin.Core;
using PeltaLin.SystemModule.ViewModels;
using PeltaLin.UIKit.Controls;
using System.Windows;
namespace PeltaLin.SystemModule.Views
{
    public partial class WebOrderNotificationSettingWindow : WindowEx
    {
        WebOrderNotificationSettingViewModel _viewModel;
        public WebOrderNotificationSettingWindow()
        {
            InitializeComponent();
            _viewModel = new WebOrderNotificationSettingViewModel();
            this.DataContext = _viewModel;
        }

        /// <summary>
        /// Stays false until a save succeeds, and callers read it after the window closes.
        /// </summary>
        public bool IsSaved { get; private set; }
        private void OnSaveClick(object sender, RoutedEventArgs e)
        {
            string msg;
            if (_viewModel.Save(out msg))
            {
                this.IsSaved = true;
                this.Close();
            }
            else
            {
                // An alert is shown only when Save supplied text.
                if (!string.IsNullOrEmpty(msg))
                {
                    IMessageController msgCtrl = InstanceFactory.Current.GetInstance<IMessageController>();
                    msgCtrl.Alert(msg);
                }
            }
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            this.IsSaved = false;
            this.Close();
        }
    }
}
