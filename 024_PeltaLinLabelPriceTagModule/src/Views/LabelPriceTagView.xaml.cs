/*
 * Window that builds its view model from the caller's data and gives it a command that closes the
 * hosting window. While loaded, it publishes its window handle in LabelPricePrintHelper.owner.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;
using System.Windows.Interop;

namespace PeltaLin.LabelPriceTagModule.Views
{
    public partial class LabelPriceTagView : WindowEx
    {
        internal LabelPriceTagView(object objData)
        {
            InitializeComponent();

            LabelPriceTagViewModel viewModel = new LabelPriceTagViewModel(objData);
            viewModel.CloseCommand = new ActionCommand(
             (obj) =>
             {
                 Window wnd = Window.GetWindow(this);
                 if (wnd != null)
                 {
                     wnd.Close();
                 }
             }
            );
            DataContext = viewModel;
        }

        protected override void OnLoaded()
        {
            LabelPricePrintHelper.owner = Handle;
            base.OnLoaded();
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            // The static owner is reset after closing so that later printing never refers to this
            // window's handle.
            LabelPricePrintHelper.owner = IntPtr.Zero;
        }
    }
}
