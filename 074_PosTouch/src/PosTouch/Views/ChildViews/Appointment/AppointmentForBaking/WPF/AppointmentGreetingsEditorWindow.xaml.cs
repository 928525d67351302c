/*
 * Dialog for editing appointment greetings. The static ShowDialog binds the given view model and
 * gives it a reference to the window while the dialog is open. The finally block clears that
 * reference even if showing the dialog throws. Once loaded, focus moves to the greeting text box.
 */
using PeltaLin.Infrastructure.Threading;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.Appointment.AppointmentForBaking;
using System.Windows;
using System.Windows.Threading;

namespace PosTouch.Views.ChildViews.Appointment.AppointmentForBaking.WPF
{
    /// <summary>
    /// AppointmentGreetingsEditorWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AppointmentGreetingsEditorWindow : WindowEx
    {
        public AppointmentGreetingsEditorWindow()
        {
            InitializeComponent();
            this.Loaded += (sender, e) =>
            {
                // Focus is queued at Background dispatcher priority, so it runs after the
                // higher-priority loading and layout work queued on the dispatcher.
                ThreadManager.OnUiThread(() =>
                {
                    txtGreetings.Focus();
                }, wait: true, dispatcherPriority: DispatcherPriority.Background);
            };
        }

        public static bool? ShowDialog(AppointmentGreetingsEditorViewModel pageViewModel)
        {
            try
            {
                var dialog = new AppointmentGreetingsEditorWindow();
                dialog.DataContext = pageViewModel;
                pageViewModel.AppointmentGreetingsEditorWindow = dialog;
                return dialog.ShowDialogEx();
            }
            finally
            {
                pageViewModel.AppointmentGreetingsEditorWindow = null;
            }
        }
    }
}
