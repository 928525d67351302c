using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using PeltaLin.UIKit.Controls;
using Xilium.CefGlue;

namespace PeltaLin.CEFPlugin
{
    /// <summary>
    /// Shown by CEFMainPluginEntry when the browser engine fails CefWebApp.VerifyCEF (held in no part):
    /// the progress text of a ProgressStepViewModel and the folder the engine is expected in. The download
    /// address of the engine package is held in no part, so the engine is put in place outside the program;
    /// "重新检测" checks again and closes the page once it passes.
    /// </summary>
    public class CefLoader : WindowPage
    {
        private readonly ProgressStepViewModel viewModel = new ProgressStepViewModel();

        public CefLoader()
        {
            DataContext = viewModel;
            var message = new TextBlock { TextWrapping = TextWrapping.Wrap };
            message.SetBinding(TextBlock.TextProperty, new Binding("Message"));
            var progress = new ProgressBar { Height = 12 };
            progress.SetBinding(ProgressBar.MaximumProperty, new Binding("ProgressMaxValue"));
            progress.SetBinding(ProgressBar.ValueProperty, new Binding("ProgressValue"));
            var retry = new Button { Content = "重新检测" };
            retry.Click += (s, e) =>
            {
                if (CefWebApp.VerifyCEF(true))
                {
                    DialogResult = PeltaLin.UIKit.Controls.MessageBoxResult.OK;
                    CloseWindow();
                }
                else
                {
                    viewModel.Message = string.Format("浏览器组件不完整，请将组件放到以下目录后重新检测：\r\n{0}", CefWebApp.GetCefPath());
                }
            };
            var panel = new StackPanel { Margin = new Thickness(20), Width = 420 };
            panel.Children.Add(message);
            panel.Children.Add(progress);
            panel.Children.Add(retry);
            Content = panel;
        }
    }
}
