/*
 * Dialog over a StockInBrotherStoreViewModel, which it uses both as the binding DataContext and as
 * a typed field. Clicking the product image raises a ProductThumbnailEvent carrying the image
 * path, with this window as owner. Escape closes the window.
 */
using PeltaLin.Domain.Events;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;
using System;
using System.Windows;
using System.Windows.Input;

namespace PeltaLin.ProductModule.Views
{
    public partial class StockInBrotherStoreView : WindowEx, IDisposable
    {
        /// <summary>
        /// Kept typed so the click handler can read ProductImagePath without casting DataContext.
        /// </summary>
        private StockInBrotherStoreViewModel ViewModel;
        public StockInBrotherStoreView(StockInBrotherStoreViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            ViewModel = viewModel;
            this.AddShortcutKeyPreview(new ShortcutKeyInfo(new KeyGesture(Key.Escape), () =>
            {
                Window.GetWindow(this)?.Close();
            }));
        }

        public void Dispose()
        {

        }

        private void Image_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // No event is raised when there is no view model or the path is null or empty.
            if (ViewModel != null && !String.IsNullOrEmpty(ViewModel.ProductImagePath))
            {
                ProductThumbnailEventArgs args = new ProductThumbnailEventArgs();
                args.ProductimagePath = ViewModel.ProductImagePath;
                // Handlers use this window as the owner, for example for the download-failure
                // alert.
                args.OwnerWindow = this;
                new ProductThumbnailEvent().RaiseEvent(args);
            }
        }
    }
}
