/*
 * Shows RemarkViewModel in a modal dialog owned by the given window. ShowDialog attaches the view
 * to the model so that its commands can set DialogResult, and returns true on submit and false on
 * cancel.
 */
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System.Windows;

namespace PeltaLin.ExtDeviceModule.Views
{
    /// <summary>
    /// RemarkView.xaml 的交互逻辑
    /// </summary>
    public partial class RemarkView : WindowEx
    {
        public RemarkView()
        {
            InitializeComponent();
        }

        public static bool? ShowDialog(RemarkViewModel pageViewModel, Window ownerWindow)
        {
            try
            {
                tempViewModel = pageViewModel;
                RemarkView view = new RemarkView();
                view.DataContext = pageViewModel;
                pageViewModel.View = view;
                view.SetOwner(ownerWindow);
                // Blocks until the model's command sets DialogResult and closes the view, or the
                // window is closed another way.
                return view.ShowDialog();
            }
            finally
            {
                // Detaching in finally stops the model's commands from touching a closed view.
                pageViewModel.View = null;
            }
        }
        private static RemarkViewModel tempViewModel;
    }
}
