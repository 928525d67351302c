using PeltaLin.UIKit.Controls;

namespace PeltaLin.ScaleTool
{
    /// <summary>
    /// The scale tool's main window (held in no part): App creates it, sets MainWindowModel as its
    /// data context and shows it from the tray.
    /// It starts the transfer-task runner.
    /// </summary>
    public partial class MainWindow : WindowEx
    {
        public MainWindow()
        {
            InitializeComponent();
            // The window is the tool's running form: while it exists, the due transfer tasks are carried out.
            Models.ScaleOrderTaskRunner.Current.TaskFinished = task => ViewModels.MainWindowModel.Current.RefreshTaskAction?.Invoke(task);
            Models.ScaleOrderTaskRunner.Current.Start();
        }
    }
}
