using System.Windows;
using System.Windows.Input;
using PeltaLin.UIKit.ShortcutKey;

namespace PosTouch.Views {
    
    
    /// <summary>
    /// StockInBrotherStoreView
    /// </summary>
    public partial class StockInBrotherStoreView : PeltaLin.UIKit.Controls.WindowEx, System.IDisposable, System.Windows.Markup.IComponentConnector {
        PosTouch.ViewModels.Stock.StockInBrotherStoreViewModel ViewModel = null;
        
        public StockInBrotherStoreView(PosTouch.ViewModels.Stock.StockInBrotherStoreViewModel viewModel)
        {

            InitializeComponent();

            DataContext = viewModel;
            ViewModel = viewModel;

            this.AddShortcutKeyPreview(
                new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(
                    new KeyGesture(Key.Escape),
                () =>
                {
                    Window.GetWindow(this)?.Close();
                }));
        }



        /// <summary>
        /// IDisposable Members
        /// </summary>
        public void Dispose()
        {
        }



        private void Image_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (ViewModel != null && !string.IsNullOrEmpty(ViewModel.ProductImagePath))
            {
                var evtArgs = new PeltaLin.Domain.Events.ProductThumbnailEventArgs();

                evtArgs.ProductimagePath = ViewModel.ProductImagePath;
                evtArgs.OwnerWindow = this;

                var evt = new PeltaLin.Domain.Events.ProductThumbnailEvent();
                evt.RaiseEvent(evtArgs);
            }
        }
    }
}
