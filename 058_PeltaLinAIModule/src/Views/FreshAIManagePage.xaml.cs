using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using PeltaLin.UIKit;
using System.IO;
using PeltaLin.AIModule.ViewModels;
using PeltaLin.Infrastructure.Threading;
using PeltaLin.UIKit.Controls;
namespace PeltaLin.AIModule.Views
{
    /// <summary>
    /// Interaction logic for FreshAIManagePage.xaml
    /// </summary>
    public partial class FreshAIManagePage : WindowPage
    {
        /// <summary>
        /// The fresh ai manage view model
        /// </summary>
        FreshAIManageViewModel _freshAIManageViewModel;
        /// <summary>
        /// Initializes a new instance of the <see cref="FreshAIManagePage"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        public FreshAIManagePage(FreshAIManageViewModel model)
        {
            // The frame and pages must exist before the view model is given references to them.
            InitializeComponent();

            this._freshAIManageViewModel = model;
            this.DataContext = this._freshAIManageViewModel;
            //Tab1识图页面
            var studyPage = new Views.FreshStudyPage(this._freshAIManageViewModel);
            //tab2拍照页面
            var studyCameraPage = new Views.FreshStudyCameraPage(this._freshAIManageViewModel);
            //跳转到拍照页面
            this.frame.Navigate(studyCameraPage);

            // The view model drives navigation through these references, so it holds the same page
            // instances shown here.
            model.Frame = this.frame;
            model.FreshStudyPage = studyPage;
            model.FreshStudyCameraPage = studyCameraPage;

        }
        /// <summary>
        /// Called when [loaded].
        /// </summary>
        protected override void OnLoaded()
        {
            base.OnLoaded();
            // Assigned on load rather than in the constructor, after the base class has run
            // OnLoaded.
            _freshAIManageViewModel.NavigationWindowService = this.NavigationWindowService;

        }

        /// <summary>
        /// Handles the Click event of the Button control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWindow();
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from nested selectors, so only events raised by this
            // TabControl switch tabs.
            if (e.Source is TabControl)
            {
                // Leaving the scan tab stops its camera and clears scan results; entering it
                // starts the camera and clears the study page data.
                if ((e.Source as TabControl).SelectedIndex == 0)
                {
                    //显示识图页面
                    _freshAIManageViewModel.GoFreshStudyPageCommand.Execute(null);
                    scanCamera.Stop();
                    _freshAIManageViewModel.ClearScanMappingData();
                }
                else
                {
                    scanCamera.Start();
                    _freshAIManageViewModel.ClearStudyPageData();
                }
            }
        }

        private void btnScanImage_Click(object sender, RoutedEventArgs e)
        {
            // The snapshot is disposed after encoding; the PNG bytes outlive it.
            using (var bitmap = scanCamera.TakeSnapshotWithBitmap())
            {
                BitmapImage image = new BitmapImage();
                byte[] buffer;
                using (MemoryStream memory = new MemoryStream())
                {
                    image.BeginInit();
                    // The bitmap is encoded once as PNG; the same stream feeds both the byte
                    // buffer and the image.
                    bitmap.Save(memory, ImageFormat.Png);
                    // Rewinds so the read below starts at the first byte of the PNG.
                    memory.Seek(0, System.IO.SeekOrigin.Begin);
                    // OnLoad makes EndInit read the whole stream now, so the image stays usable
                    // after the MemoryStream is disposed.
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.StreamSource = memory;
                    buffer = new byte[memory.Length];
                    memory.Read(buffer, 0, buffer.Length);
                    // The Read left the stream at its end, so it is rewound before EndInit.
                    memory.Seek(0, System.IO.SeekOrigin.Begin);
                    image.EndInit();
                    image.Freeze();
                }
                _freshAIManageViewModel.GetScanTop1ProductList(buffer); 
            }



        }
    }
}
