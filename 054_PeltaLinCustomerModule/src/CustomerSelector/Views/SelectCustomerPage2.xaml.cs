/*
 * Provides a window for searching for and choosing a customer. SetPageData must be called before
 * the window loads; it initialises the view model, binds it and gives it this window. On load, the
 * card reader's search service is wired into the view model. The service also gets callbacks that
 * return the selected customer, confirm it and, optionally, add a new one. The window then fills
 * the history list and searches any default number. Closing turns off the reader, runs the view
 * model's close command and logs the trace id. Other handlers toggle the screen keyboard behind a
 * cashier permission and open a settings popup.
 */
namespace PeltaLin.CustomerModule.CustomerSelector.Views
{
  using System;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using PeltaLin.Core;
  using PeltaLin.Domain.Services;
  using PeltaLin.Infrastructure.TraceLog.Services;
  using PeltaLin.UIKit;
  using PeltaLin.UIKit.Controls;
  using UIKit.Util;
  using Domain.Objects;

  /// <summary>
  /// SelectCustomerPage2.xaml 的交互逻辑
  /// </summary>
  public partial class SelectCustomerPage2 : WindowEx
  {
    private CustomerEditViewModel _customerEditViewModel;

    public SelectCustomerPage2()
    {
      InitializeComponent();
    }

    /// <summary>
    /// When this is null, no add-customer handler is passed to the search service.
    /// </summary>
    public Action<string> GotoAddCustomer { set; get; }

    public void SetPageData(CustomerEditViewModel customerEditViewModel)
    {
      // InitData runs before the view model becomes the DataContext.
      customerEditViewModel.InitData();
      this.DataContext = this._customerEditViewModel = customerEditViewModel;
      customerEditViewModel.Window = this;
      OpenKeyboard.IsChecked = CardReader.AllowUseScreenKeyboard;
    }

    protected override void OnLoaded()
    {
      // Without SetPageData, loading does nothing.
      if (this._customerEditViewModel == null)
      {
        return;
      }

      var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
      messageController.SetOwner(this);
      ICustomerSearchService customerSearchService = this.CardReader.CustomerSearchService;
      this._customerEditViewModel.CustomerSearchService = customerSearchService;
      this._customerEditViewModel.MessageController = messageController;
      Action<string> addCustomerHandler = null;
      if (this.GotoAddCustomer != null)
      {
        addCustomerHandler = OpenAddCustomer;
      }
      // The first callback returns the customer of the first selected entry, or null when none is
      // selected.
      customerSearchService.SetCallback(
          () => _customerEditViewModel.Customers.FirstOrDefault(o => o.IsSelected)?.Customer,
          this._customerEditViewModel.Confirm,
          addCustomerHandler);

      // The default search is queued, so it runs after OnLoaded has finished, including after the
      // history customers below are set.
      this.Dispatcher.BeginInvoke(() =>
      {
        if (!string.IsNullOrEmpty(this.DefalutCustomerNumber))
        {
          customerSearchService.SearchText(this.DefalutCustomerNumber);
        }
      });

      // Requests the last four used customers for the history list.
      var customers = customerSearchService.LastUsedCustomers(4);
      this._customerEditViewModel.SetHistoryCustomers(customers);
    }

    private void OpenAddCustomer(string keyword)
    {
      if (this.GotoAddCustomer != null)
      {
        this.GotoAddCustomer(keyword);
        var linqpadOrderId = Customer.Current?.UId;
        // The window closes only if Customer.Current exists with UId 0. A null Current gives null,
        // which is not 0, so the window stays open.
        if (linqpadOrderId == 0)
        {
          this.Close();
        }
      }
    }

    private void OpenKeyboard_Click(object sender, RoutedEventArgs e)
    {
      ICashierServices cashierSV = InstanceFactory.Current.GetInstance<ICashierServices>();
      // A failed permission check forces the keyboard off and unchecks the box, whatever state it
      // was in.
      if (!cashierSV.Authentication(CashierAuthKey.AuthDisplayKeyboard))
      {
        ScreenKeyboard.Close();
        this.CardReader.AllowUseScreenKeyboard = false;
        this.OpenKeyboard.IsChecked = false;
        return;
      }
      this.CardReader.AllowUseScreenKeyboard = !this.CardReader.AllowUseScreenKeyboard;

      if (this.CardReader.AllowUseScreenKeyboard)
      {
        ScreenKeyboard.Show(this.CardReader);
      }
      else
      {
        ScreenKeyboard.Close();
      }
    }

    private void WindowEx_Closed(object sender, EventArgs e)
    {
      // The reader is turned off and its card callback cleared even when no view model is set.
      this.CardReader.TurnOff();
      this.CardReader.OnReadCardNumber = null;
      if (this._customerEditViewModel == null)
      {
        return;
      }

      this._customerEditViewModel.ClosePageCommand.Execute(null);
      var traceId = this._customerEditViewModel.TraceId;
      // The trace id is read first. Clearing the view model makes any later pass through this
      // handler return early.
      this._customerEditViewModel = null;
      TraceLogger.Current.CloseCustomerSearchView(traceId, "关闭会员搜索页");
    }


    public string DefalutCustomerNumber { get; set; }

    private void btnSettings_Click(object sender, RoutedEventArgs e)
    {
      this.PopupSetting.Width = 400;
      this.PopupSetting.Height = this.RenderSize.Height;
      this.PopupSetting.PlacementTarget = this;
      this.PopupSetting.Placement= System.Windows.Controls.Primitives.PlacementMode.Custom;
      this.PopupSetting.CustomPopupPlacementCallback += this.OnSetPopupSettingLocation;

      this.PopupSettingTitle.CloseCommand = new ActionCommand(this.OnCloseSettings);
      this.PopupSetting.IsOpen = true;
    }

    private System.Windows.Controls.Primitives.CustomPopupPlacement[] OnSetPopupSettingLocation(Size popupSize, Size targetSize, Point offset)
    {
      // Right-aligns the popup on the window. For example, with a window 1024 wide and a popup 400
      // wide, x = 624, so the right edges line up.
      var x = targetSize.Width - popupSize.Width;

      System.Windows.Controls.Primitives.CustomPopupPlacement placement = new System.Windows.Controls.Primitives.CustomPopupPlacement(new Point(x, 0), System.Windows.Controls.Primitives.PopupPrimaryAxis.Horizontal);
      return new System.Windows.Controls.Primitives.CustomPopupPlacement[] { placement };
    }

    private void OnCloseSettings(object obj)
    {
      this.PopupSetting.IsOpen = false;
    }

    private void CustomerSelectorViewSetting_Changed(object sender, RoutedEventArgs e)
    {
      // Settings are reloaded only while the window is visible and a search service exists.
      if (this.IsVisible && this.CardReader.CustomerSearchService != null)
      {
        this.CardReader.CustomerSearchService.SettingLoad();
      }
    }
    private void CardReader_CustomersChanged(object sender, RoutedEventArgs e)
    {
      if (e is CustomerChangedRoutedEventArgs args)
      {
        this._customerEditViewModel.SetCustomers(args.customers, args.usedCustomer);
      }
    }

    private void btnNewCustomer_Click(object sender, RoutedEventArgs e)
    {
      // The flag is set on the service before SearchCommand runs.
      _customerEditViewModel.CustomerSearchService.IsFromAddCustomer = true;
      CardReader.SearchCommand.Execute(null);
    }
  }
}
