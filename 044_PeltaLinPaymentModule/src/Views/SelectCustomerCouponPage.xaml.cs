/*
 * Coupon selection page whose Cancel and Confirm buttons run view model actions and then close the
 * window. Only those two buttons clear _isQuitPayment, so on any other close OnWindowClosed calls
 * QuitPayment.
 */
namespace PeltaLin.PaymentModule.Views;

using PeltaLin.Core;
using PeltaLin.PaymentModule;
using PeltaLin.UIKit.Controls;
using System.Linq;
using System.Windows;

public partial class SelectCustomerCouponPage : WindowPage
{
    private SelectCustomerCouponViewModel _selectCustomerCouponViewModel;
    private bool _isQuitPayment = true;

    public SelectCustomerCouponPage()
    {
        InitializeComponent();

        // Both commands stay disabled until a view model with sufficient balance is set, and
        // Confirm also needs at least one selected customer coupon; a null anywhere in the chain
        // counts as false.
        this.CancelBtn.Command = new ActionCommand(() => _selectCustomerCouponViewModel?.HasSufficientBalance ?? false, CancelClick);
        this.ConfirmBtn.Command = new ActionCommand(() => _selectCustomerCouponViewModel?.PaymentPageViewModel?.CouponSelectViewModel?.CustomerCouponItems?.Any(o => o.IsSelected) == true && (_selectCustomerCouponViewModel?.HasSufficientBalance ?? false), ConfirmClick);
    }

    internal void SetPageData(SelectCustomerCouponViewModel selectCustomerCouponViewModel)
    {
        this._selectCustomerCouponViewModel = selectCustomerCouponViewModel;
        this.DataContext = _selectCustomerCouponViewModel;
    }

    private void ConfirmClick()
    {
        _selectCustomerCouponViewModel.Confirm();
        // Cleared after the view model call, so if Confirm throws the flag stays true.
        _isQuitPayment = false;
        this.CloseWindow();
    }

    private void CancelClick()
    {
        _selectCustomerCouponViewModel.Cancel();
        _isQuitPayment = false;
        this.CloseWindow();
    }

    protected override void OnWindowClosed()
    {
        base.OnWindowClosed();
        if (_isQuitPayment)
        {
            _selectCustomerCouponViewModel.QuitPayment();
        }
    }

    private void GoToChargeClick(object sender, RoutedEventArgs e)
    {
        // The window is closed before GotoRecharge runs, with _isQuitPayment still true.
        this.CloseWindow();
        _selectCustomerCouponViewModel.GotoRecharge();
    }

    private void GotoCustomerDetailClick(object sender, RoutedEventArgs e)
    {
        this.CloseWindow();
        _selectCustomerCouponViewModel.ShowCustomerDetail();
    }
}
