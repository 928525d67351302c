using System.Windows;
using System.Windows.Input;
using PeltaLin.UIKit.ShortcutKey;

namespace PosTouch.Views {
    
    
    /// <summary>
    /// StockSearchArtNoView
    /// </summary>
    public partial class StockSearchArtNoView : PeltaLin.UIKit.Controls.WindowEx, System.IDisposable, System.Windows.Markup.IComponentConnector {
        PosTouch.ViewModels.StockSearchArtNoViewModel ViewModel = null;

        public StockSearchArtNoView(PosTouch.ViewModels.StockSearchArtNoViewModel viewModel)
        {
            InitializeComponent();
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            viewModel.BackCommand = new PeltaLin.Core.ActionCommand((obj) =>
            {
                var dialogResult = (obj != null && (bool)obj);

                if (dialogResult)
                    this.DialogResultEx = PeltaLin.UIKit.Controls.MessageBoxResult.OK;
                Window.GetWindow(this)?.Close();
            });
            viewModel.StockSearchArtNoWindow = this;

            DataContext = viewModel;
            ViewModel = viewModel;

            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new KeyGesture(Key.F4), viewModel.ShowStockInBrotherStore));
            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new KeyGesture(Key.Add), viewModel.AddToCurrentArtNo));
            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new KeyGesture(Key.OemPlus), viewModel.AddToCurrentArtNo));
            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new KeyGesture(Key.Subtract), viewModel.DecreaseToCurrentArtNo));
            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new KeyGesture(Key.OemMinus), viewModel.DecreaseToCurrentArtNo));


            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new KeyGesture(Key.Return), viewModel.SureCommand));
            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new KeyGesture(Key.Return), viewModel.SureCommand));
            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new KeyGesture(Key.Up), () => viewModel.MoveCurrentArtNo(Key.Up)));
            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new KeyGesture(Key.Down), () => viewModel.MoveCurrentArtNo(Key.Down)));
            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new KeyGesture(Key.Left), () => viewModel.MoveCurrentArtNo(Key.Left)));
            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new KeyGesture(Key.Right), () => viewModel.MoveCurrentArtNo(Key.Right)));

            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new KeyGesture(Key.Delete), viewModel.DeleteToCurrentArtNo));

            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new KeyGesture(Key.NumPad0), () => viewModel.SetNumberToCurrentArtNo(0)));
            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new PeltaLin.UIKit.ShortcutKey.ShortcutKey(Key.D0), () => viewModel.SetNumberToCurrentArtNo(0)));
            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new KeyGesture(Key.NumPad1), () => viewModel.SetNumberToCurrentArtNo(1)));
            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new PeltaLin.UIKit.ShortcutKey.ShortcutKey(Key.D1), () => viewModel.SetNumberToCurrentArtNo(1)));
            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new KeyGesture(Key.NumPad2), () => viewModel.SetNumberToCurrentArtNo(2)));
            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new PeltaLin.UIKit.ShortcutKey.ShortcutKey(Key.D2), () => viewModel.SetNumberToCurrentArtNo(2)));
            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new KeyGesture(Key.NumPad3), () => viewModel.SetNumberToCurrentArtNo(3)));
            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new PeltaLin.UIKit.ShortcutKey.ShortcutKey(Key.D3), () => viewModel.SetNumberToCurrentArtNo(3)));
            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new KeyGesture(Key.NumPad4), () => viewModel.SetNumberToCurrentArtNo(4)));
            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new PeltaLin.UIKit.ShortcutKey.ShortcutKey(Key.D4), () => viewModel.SetNumberToCurrentArtNo(4)));
            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new KeyGesture(Key.NumPad5), () => viewModel.SetNumberToCurrentArtNo(5)));
            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new PeltaLin.UIKit.ShortcutKey.ShortcutKey(Key.D5), () => viewModel.SetNumberToCurrentArtNo(5)));
            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new KeyGesture(Key.NumPad6), () => viewModel.SetNumberToCurrentArtNo(6)));
            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new PeltaLin.UIKit.ShortcutKey.ShortcutKey(Key.D6), () => viewModel.SetNumberToCurrentArtNo(6)));
            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new KeyGesture(Key.NumPad7), () => viewModel.SetNumberToCurrentArtNo(7)));
            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new PeltaLin.UIKit.ShortcutKey.ShortcutKey(Key.D7), () => viewModel.SetNumberToCurrentArtNo(7)));
            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new KeyGesture(Key.NumPad8), () => viewModel.SetNumberToCurrentArtNo(8)));
            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new PeltaLin.UIKit.ShortcutKey.ShortcutKey(Key.D8), () => viewModel.SetNumberToCurrentArtNo(8)));
            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new KeyGesture(Key.NumPad9), () => viewModel.SetNumberToCurrentArtNo(9)));
            this.AddShortcutKeyPreview(new PeltaLin.UIKit.ShortcutKey.ShortcutKeyInfo(new PeltaLin.UIKit.ShortcutKey.ShortcutKey(Key.D9), () => viewModel.SetNumberToCurrentArtNo(9)));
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

        private void Items_PreviewMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.AddToShoppingcartEx();
            }
        }
    }
}
