using System;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.ReportModule.ViewModels.HandOver
{
    /// <summary>
    /// The hand-over (shift report) screen of the current cashier, shown in a HandOverReportWindow:
    /// only the members the window uses (its markup binds nothing).
    /// </summary>
    public class HandOverReportPageViewModel : Bindable, IDisposable
    {
        public HandOverReportPageViewModel()
        {
            ShowSaleProductCommand = new ActionCommand(ShowSaleProduct);
        }

        /// <summary>
        /// The window showing this view model (set by HandOverReportWindow); owner of what it opens.
        /// </summary>
        public WindowEx HandOverWindow { get; set; }

        /// <summary>
        /// Asks for the products sold in the shift (the sale product page, opened by whoever handles
        /// HandOverReportEvent), over the hand-over window.
        /// </summary>
        public ICommand ShowSaleProductCommand { get; private set; }

        private void ShowSaleProduct()
        {
            new HandOverReportEvent().RaiseEvent(new HandOverReportArgs
            {
                EventAction = HandOverReportEventAction.SaleProductPage,
                OwnerWindow = HandOverWindow,
            });
        }

        public void Dispose()
        {
            HandOverWindow = null;
        }
    }
}
