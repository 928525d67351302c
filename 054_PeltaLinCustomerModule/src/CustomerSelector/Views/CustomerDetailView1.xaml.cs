/*
 * Handles the events of a customer detail panel whose DataContext is a
 * CustomerPanelDetailsViewModel. Checkbox and button clicks are passed to view-model methods that
 * report failure as false with an out message; the handlers alert that message only when it is
 * non-empty. The first time the panel becomes visible, it loads the customer's attached info
 * behind a loading window. Other handlers raise the history and service-log events, and the
 * shopping-card box is kept unchecked.
 */
namespace PeltaLin.CustomerModule.CustomerSelector.Views
{
  using System.Windows;
  using System.Windows.Controls;
  using PeltaLin.Core;
  using PeltaLin.CustomerModule.CustomerDetails.ViewModels;
  using PeltaLin.CustomerModule.CustomerDetails.ViewModels.CustomerDetailPanel;
  using PeltaLin.Domain.Events;
  using PeltaLin.Domain.Objects;
  using PeltaLin.UIKit;
  using PeltaLin.UIKit.Controls;
  using PeltaLin.UIKit.Util;

  /// <summary>
  /// CustomerDetailView1.xaml 的交互逻辑
  /// </summary>
  public partial class CustomerDetailView1 : UserControl
  {
    public CustomerDetailView1()
    {
      InitializeComponent();
      // Attached info is loaded lazily, when the panel is shown, rather than in the constructor.
      this.IsVisibleChanged += this.CustomerDetailView1_IsVisibleChanged;
    }

    private void CustomerDetailView1_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      if (this.DataContext is CustomerPanelDetailsViewModel vm)
      {
        if (this.IsVisible)
        {
          // Once the view model reports IsLoaded, showing the panel again triggers no reload.
          if (vm.IsLoaded)
          {
            return;
          }
          var messageController = PeltaLin.Core.InstanceFactory.Current.GetInstance<IMessageController>();
          messageController.LoadingWindow("正在加载会员信息...".Localize("PeltaLin.CustomerModule"), () =>
          {
            bool ret = vm.LoadAttachedInfoResult(out string msg);
            // Dispatcher.Invoke at Send priority sets the owner and shows the alert on the panel's
            // UI thread, whatever thread LoadingWindow runs the callback on. The callback returns
            // true even when loading failed.
            this.Dispatcher.Invoke(() =>
            {
              if (!ret && !string.IsNullOrEmpty(msg))
              {
                // The alert is owned by this panel so it appears over it.
                messageController.SetOwner(this);
                messageController.Alert(msg);
              }
            }, System.Windows.Threading.DispatcherPriority.Send);
            return true;
          });
        }
      }
    }

    /// <summary>
    /// Returns the Popup hosting this control when the root visual's parent is one. It returns null
    /// when the control has no presentation source or sits directly in a window.
    /// </summary>
    private System.Windows.Controls.Primitives.Popup GetPopup()
    {
      return (PresentationSource.FromDependencyObject(this)?.RootVisual as FrameworkElement)?.Parent as System.Windows.Controls.Primitives.Popup;
    }

    internal ICustomerPanelSelectorActionHander SelectorActionHander { get; set; }

    private void btnOpenDetail_Click(object sender, RoutedEventArgs e)
    {
      if (this.DataContext is CustomerPanelDetailsViewModel vm)
      {
        vm.OpenDetail();
      }
    }

    private void cbPassProduct_Click(object sender, RoutedEventArgs e)
    {
      var checkBox = sender as CheckBox;
      if (checkBox == null) return;
      if (checkBox.DataContext is CustomerPassProductViewModel viewModel)
      {
        // Clicking an item that is already selected returns without calling OnSelect, so this
        // handler never deselects a pass product.
        if (viewModel.IsSelected)
        {
          return;
        }

        if (!viewModel.OnSelect(out string msg))
        {
          if (!string.IsNullOrEmpty(msg))
          {
            InstanceFactory.Current.GetInstance<IMessageController>().Alert(msg);
          }
        }
      }
    }

    /// <summary>
    /// ,单选
    /// </summary>
    private void cbCustomerSeleced_Click(object sender, RoutedEventArgs e)
    {
      var checkBox = sender as CheckBox;
      if (checkBox == null) return;
      // GetValueOrDefault treats a null (indeterminate) state as unchecked, which takes the clear
      // path.
      if (checkBox.IsChecked.GetValueOrDefault())
      {
        if (checkBox.DataContext is CustomerPanelDetailsViewModel viewModel)
        {
          if (!viewModel.OnSelectCustomer(out string msg))
          {
            if (!string.IsNullOrEmpty(msg))
            {
              InstanceFactory.Current.GetInstance<IMessageController>().Alert(msg);
            }
            return;
          }
        }
      }
      else
      {
        if (checkBox.DataContext is CustomerPanelDetailsViewModel viewModel)
        {
          this.ClearCurrentCustomer(viewModel);
        }
      }
    }

    /// <summary>
    /// A null view model is ignored; otherwise the customer is unselected and any non-empty failure
    /// message is alerted.
    /// </summary>
    public void ClearCurrentCustomer(CustomerPanelDetailsViewModel vm)
    {
      if (vm != null)
      {
        if (!vm.OnUnselectCustomer(out string msg))
        {
          if (!string.IsNullOrEmpty(msg))
          {
            InstanceFactory.Current.GetInstance<IMessageController>().Alert(msg);
          }
        }
      }
    }

    private void btnHistoryOrder_Click(object sender, RoutedEventArgs e)
    {
      if (this.DataContext is CustomerPanelDetailsViewModel viewModel)
      {
        CustomerHistoryModuleArgs args = new CustomerHistoryModuleArgs(viewModel.Customer);
        // When no window handle is found, the owner handle falls back to zero.
        args.OwnerHandle = this.GetWindowHandle().GetValueOrDefault();
        CustomerHistoryModuleEvent.Current.RaiseEvent(args);
        // The customer is reloaded after the history event has been raised, and the reload's
        // message is discarded.
        viewModel.ReloadCustomer(out _);
      }
    }

    private void cbShoppingCard_Click(object sender, RoutedEventArgs e)
    {
      var checkBox = sender as CheckBox;
      if (checkBox == null) return;
      // The shopping-card box is forced back to unchecked after every click, so it never stays
      // selected.
      checkBox.SetCurrentValue(CheckBox.IsCheckedProperty, false);
    }

    /// <summary>
    /// 客户优惠券:多选
    /// </summary>
    private void cbCoupon_Click(object sender, RoutedEventArgs e)
    {
      var checkBox = sender as CheckBox;
      if (checkBox == null) return;
      // Each coupon checkbox selects or unselects its own coupon on its own, so several coupons
      // can be selected at once.
      if (checkBox.IsChecked.GetValueOrDefault())
      {
        if (checkBox.DataContext is CustomerCouponViewModel viewModel)
        {
          if (!viewModel.OnSelect(out string msg))
          {
            if (!string.IsNullOrEmpty(msg))
            {
              InstanceFactory.Current.GetInstance<IMessageController>().Alert(msg);
            }
            return;
          }
        }
      }
      else
      {
        if (checkBox.DataContext is CustomerCouponViewModel viewModel)
        {
          if (!viewModel.OnUnselect(out string msg))
          {
            if (!string.IsNullOrEmpty(msg))
            {
              InstanceFactory.Current.GetInstance<IMessageController>().Alert(msg);
            }
            return;
          }
        }
      }
    }

    private void btnServiceLog_Click(object sender, RoutedEventArgs e)
    {
      // The panel is disabled only while RaiseEvent runs and is re-enabled as soon as it returns.
      IsEnabled = false;
      AIFaceEvent faceEvent = new AIFaceEvent();
      faceEvent.RaiseEvent(new AIFaceEventArgs() { IsOpenServiceLog = true, AIFaceOperateType = AIFaceOperateType.OpenServiceLog});
      IsEnabled = true;
    }
  }
}
