/*
 * Shows a splash screen whose text follows the splash view model's message and whose background
 * image is loaded from embedded resources. Show links the view model's completion callback to
 * closing the screen, displays it, and then queues the startup check at Loaded priority so it runs
 * after the screen appears.
 */
using System;
using PosTouch.ViewModels;
using PeltaLin.WPFControls;
using ResourceManager = PeltaLin.Domain.Objects.ResourceManager;
using System.Windows.Threading;

namespace PosTouch.Views
{
    public class PeltalinSplashScreen : SplashScreen
    {
        private SplashScreenViewModel splashScreenViewModel = new SplashScreenViewModel();

        public PeltalinSplashScreen() {
        }

        public override string Text {
            get {
                return splashScreenViewModel.Message;
            }
            // Assignments are ignored; the view model's message is the only source of the text.
            set {
            }
        }

        protected override System.IO.UnmanagedMemoryStream GetResourceStream()
        {
            return ResourceManager.GetStreamWithDefaultResources("Images.splashScreenBackgruand.png") as System.IO.UnmanagedMemoryStream;
        }

        public void Show() {
            splashScreenViewModel.Checked = new Action(() => 
            {
                Close(TimeSpan.FromSeconds(0.3));
            });

            Show(false);

            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() => 
            {
                ViewCommandExecutor.RunCommand(splashScreenViewModel.ApplictionStartCheckCommand, null);
            }));
        }
    }
}
