/*
 * Code-behind for the touch retail checkout screen: it hosts a header area and an optional
 * member-search area, hands focus callbacks to a RetailHomeViewModel, and routes keyboard, mouse
 * and grid events to that view model's commands. ViewBinding stores the view model and builds the
 * shortcut list. The one-time Loaded task then registers those shortcuts and hooks the window's
 * Activated event, and the one-time Unloaded task undoes both and drops the view model. The layout
 * width is 1024 for an exact 4:3 window and is scaled for wider ones. After most actions, keyboard
 * focus is sent back to the product search box, usually through the dispatcher so it lands after
 * pending work.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using log4net;

using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;
using PeltaLin.Infrastructure;

using PosTouch.ViewModels;
using PosTouch.ViewModels.Menus;

namespace PosTouch.Views.ChildViews.RetailHomeViews
{
	/// <summary>
	/// Interaction logic for RetailHomeView.xaml
	/// </summary>
	public partial class RetailHomeView : UserControl, IWPFLayout
	{
		/// <summary>
		/// Host window found when the control loads; kept so the Activated handler can be detached
		/// again on unload.
		/// </summary>
		private Window win;

		/// <summary>
		/// Built in ViewBinding, registered in the Loaded task and removed, cleared and nulled in
		/// the Unloaded task; a null value means there is nothing to register or remove.
		/// </summary>
		private List<PeltaLinShortcutKeyInfo> RetailHomeViewShortcutKeys;

		public RetailHomeView()
			: base()
		{
			this.InitializeComponent();
			// Starts at the 4:3 width until the first SizeChanged picks the real layout.
			this.layout.Width = 1024;
			this.SizeChanged += new SizeChangedEventHandler(this.RetailHomeView_SizeChanged);
			this.KeyDown += View_KeyDown;
			this.PreviewKeyDown += this.RetailHomeView_PreviewKeyDown;
			// Only queues the focus request at Background priority, so it runs after the
			// constructor and the first layout pass.
			SelectProductGetFocus();
			// 处理页面载入事件
			this.ExecuteOneTimeTaskOnControlLoaded(() =>
			{
				this.RetailHomeView_Loaded();
			});

			// 处理页面卸载事件
			this.ExecuteOneTimeTaskOnControlUnloaded(() =>
			{
				this.RetailHomeView_Unloaded();
			});

			// Master accounts, and cashiers whose frontend authorization is None, get the
			// UnCashierButton style; everyone else gets CashierButton. A missing resource yields
			// null, which clears the style.
			if (PeltaLin.Domain.Objects.SecurityContext.Account.IsMaster || Cashier.Current.AuthFrontend == FrontendFunctionAuth.None)
			{
				this.CashierBtn.Style = this.TryFindResource("UnCashierButton") as Style;
			}
			else
			{
				this.CashierBtn.Style = this.TryFindResource("CashierButton") as Style;
			}
		}

		private void RetailHomeView_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Reads live keyboard state in the tunnelling preview event, so the shortcut fires
			// before child controls see the key; e.Handled is not set, so children still receive
			// it.
			if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) && (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)) && Keyboard.IsKeyDown(Key.Return))
			{
				ViewCommandExecutor.RunCommand(MenuCommandConfig.Retail_CashFlowCommand);
			}
			else if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) && Keyboard.IsKeyDown(Key.F1))
			{
				ViewCommandExecutor.RunCommand(PeltaLin.Domain.Objects.MenuRegisterManager.GetMenuCommand(MenuIds.LabelPriceTag)?.Command);
			}
			else if (Keyboard.Modifiers == ModifierKeys.None && Keyboard.IsKeyDown(Key.Escape))
			{
				ViewCommandExecutor.RunCommand(this.tempViewModel.ShoppingcartHeaderViewModel.CloseCommand);
			}
		}

		private void RetailHomeView_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// 4 / 3d is floating division, so the test is an exact ratio match: 1024x768 takes
			// this branch, while 1280x1024 (1.25) falls to the wide branch.
			if ((e.NewSize.Width / e.NewSize.Height) == (4 / 3d))
			{
				this.layout.Width = 1024;
				this.rapiCashier.SetValue(Grid.ColumnProperty, 0);
			}
			else
			{
				// Wide windows default to 1366; ratios below 16:9 scale to ratio*768. For example,
				// 1440x900 gives 1.6*768 = 1228.8, and 1920x1080 equals 16/9 and stays 1366.
				this.layout.Width = 1366;
				if ((e.NewSize.Width / e.NewSize.Height) < (16 / 9d))
					this.layout.Width = ((e.NewSize.Width / e.NewSize.Height) * 768);
				// rapiCashier sits in column 1 in the wide layouts and in column 0 in the 4:3
				// layout.
				this.rapiCashier.SetValue(Grid.ColumnProperty, 1);
			}
			this.SelectProductGetFocus();
		}

		public IPage CurrentPage { get; set; }

		public IViewLocator ViewLocator { get; set; }

		public ViewModels.RetailHomeViewModel tempViewModel { get; set; }

		public void RegisterAreas()
		{
			// Registers both area names with the page so RenderView calls for them are routed to
			// this control.
			this.CurrentPage.RegisterArea(this, LayoutAreaName.RetailHome_Header,LayoutAreaName.ShoppingcartWithCustomerLayout_pRight);
		}

		public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
		{
			// Area names other than these two are ignored.
			switch (areaName)
			{
				case LayoutAreaName.RetailHome_Header:
					this.DoRenderView(this.header, view, viewModel);
					break;
				case LayoutAreaName.ShoppingcartWithCustomerLayout_pRight:
					this.DoRenderView(this.customerDetectSearch, view, viewModel);
					break;
			}
		}

		public void ViewBinding(object viewModel)
		{
			new MenuCommandConfig();
			if (viewModel == null)
			{
				return;
			}

			// Any other view-model type leaves the view unbound and builds no shortcut list.
			if (viewModel is RetailHomeViewModel)
			{
				this.tempViewModel = viewModel as RetailHomeViewModel;
				// Gives the view model delegates to move keyboard focus, so its commands can drive
				// focus without referencing the controls.
				this.tempViewModel.SelectProductGetFocus = new Action(SelectProductGetFocus);
				this.tempViewModel.SelectCustomGetFocus = new Action(SelectCustomGetFocus);
				this.tempViewModel.CurrentProductFocusQty = new Action(CurrentProductFocusQty);
				this.tempViewModel.CurrentProductFocusDiscount = new Action(CurrentProductFocusDiscount);
				this.tempViewModel.CurrentProductFocusPrice = new Action(CurrentProductFocusPrice);
				this.DataContext = this.tempViewModel;
				SelectProductGetFocus();
				this.tempViewModel.CurrentPage.RenderView(LayoutAreaName.RetailHome_Header, new Views.MainPageHeader(), this.tempViewModel.ShoppingcartHeaderViewModel);
				this.tempViewModel.RefreshHangOrder();
				this.tempViewModel.AuthMenu();
				IMemberFaceServices memberFaceServices = ObjectsContainer.GetObject<IMemberFaceServices>();
				// The member-search area is rendered only when the service enables it; the
				// add-customer hook and mini-app image refresh also need the current shopping-cart
				// view model and its detect view model.
				if (memberFaceServices.EnableShowMemberSearch())
				{
					this.tempViewModel.CurrentPage.RenderView(LayoutAreaName.ShoppingcartWithCustomerLayout_pRight, new ChildViews.Customers.CustomerDetect.CustomerDetectForWPF.CustomerSearchWPFLayout(), PosTouch.ViewModels.ShoppingcartPageViewModel.Current.CustomerDetectViewModel);
					this.tempViewModel.IsShowCustomerSearch = true;
					if (ShoppingcartPageViewModel.Current != null && ShoppingcartPageViewModel.Current.CustomerDetectViewModel != null)
					{
						ShoppingcartPageViewModel.Current.CustomerDetectViewModel.GotoAddCustomer = tempViewModel.AddCustomer;
						ShoppingcartPageViewModel.Current.CustomerDetectViewModel.RefreshMiniAppImage();
					}
				}
				ShoppingcartHeaderViewModel.Current.DefultOpenHint();
				ShoppingcartHeaderViewModel.Current.SetPage(tempViewModel.CurrentPage);
				// The list only takes effect if it is built before the control first loads,
				// because registration happens in the one-time Loaded task. HangOrder and
				// TakeOrder both map to the same HangTakeOrderCommand.
				RetailHomeViewShortcutKeys = new List<PeltaLinShortcutKeyInfo>
				{
					new PeltaLinShortcutKeyInfo(HotKeyActionType.HangOrder,this.tempViewModel.HangTakeOrderCommand),
					new PeltaLinShortcutKeyInfo(HotKeyActionType.TakeOrder,this.tempViewModel.HangTakeOrderCommand),
					new PeltaLinShortcutKeyInfo(HotKeyActionType.Cashier,this.tempViewModel.RapidCashierCommand),
					new PeltaLinShortcutKeyInfo(HotKeyActionType.ClearCashierList,this.tempViewModel.ClearCommand),
					new PeltaLinShortcutKeyInfo(HotKeyActionType.DeleteProduct,this.tempViewModel.DeleteCommand),
					new PeltaLinShortcutKeyInfo(HotKeyActionType.ProductMinusOne,this.tempViewModel.ProductMinusOneCommand),
					new PeltaLinShortcutKeyInfo(HotKeyActionType.SelectProductGetFocus,this.tempViewModel.ProductFocusCommand),
					new PeltaLinShortcutKeyInfo(HotKeyActionType.SelectCustomer,this.tempViewModel.CustomFocusCommand),
					new PeltaLinShortcutKeyInfo(HotKeyActionType.ProductDetails,this.tempViewModel.ProductDetailsCommand),
					new PeltaLinShortcutKeyInfo(HotKeyActionType.ChangeMoneyProduct,this.tempViewModel.ChangeMoneyProductCommand),
					new PeltaLinShortcutKeyInfo(HotKeyActionType.ChangePromotion,this.tempViewModel.ChangePromotionCommand),
					new PeltaLinShortcutKeyInfo(HotKeyActionType.ChangeMode,this.tempViewModel.ChangeModeCommand),
					new PeltaLinShortcutKeyInfo(HotKeyActionType.CustomerDetails,this.tempViewModel.CustomerDetailsCommand),
					new PeltaLinShortcutKeyInfo(HotKeyActionType.ExchangePoint,this.tempViewModel.ExchangePointCommand),
					new PeltaLinShortcutKeyInfo(HotKeyActionType.Given,this.tempViewModel.GivenCommand),
					new PeltaLinShortcutKeyInfo(HotKeyActionType.FillPrintLastTicket,this.tempViewModel.FillPrintLastTicketCommand),
					new PeltaLinShortcutKeyInfo(HotKeyActionType.SetGuider,this.tempViewModel.SetGuiderCommand),
					new PeltaLinShortcutKeyInfo(HotKeyActionType.QtyFocus,this.tempViewModel.CurrentProductFocusQtyCommand),
					new PeltaLinShortcutKeyInfo(HotKeyActionType.ProductSearchCustomer,this.tempViewModel.ProductSelectCustomeCommand),
					new PeltaLinShortcutKeyInfo(HotKeyActionType.NoneBoarcode,this.tempViewModel.NoneBoarcodeCommand),
					new PeltaLinShortcutKeyInfo(HotKeyActionType.CancelCustom,this.tempViewModel.CancelCustomCommand),
					new PeltaLinShortcutKeyInfo(HotKeyActionType.ProductGuider,this.tempViewModel.ProductGuiderCommand),
					new PeltaLinShortcutKeyInfo(HotKeyActionType.Announcement,MenuCommandConfig.Retail_AnnouncementCommand),
					new PeltaLinShortcutKeyInfo(HotKeyActionType.RechargeForDateTime,MenuCommandConfig.AdditionalRechargeDateTimeCommand)
				};
			}
		}

		/// <summary>
		/// Attached to the host window in the Loaded task, so the shopping cart is reinitialised
		/// each time the window becomes active again.
		/// </summary>
		private void RetailHomeView_Activated(object sender, EventArgs e)
		{
			tempViewModel.ReinitShoppingcart();
		}

		public void SelectProductGetFocus()
		{
			// Background priority defers the focus change until higher-priority dispatcher work
			// such as layout and input has run.
			PeltalinApplication.BeginInvoke(() =>
			{
				System.Windows.Input.Keyboard.Focus(SearchProduct);
			}
			, System.Windows.Threading.DispatcherPriority.Background);
		}

		public void SelectCustomGetFocus()
		{
			// Focuses immediately, unlike the deferred product-box focus.
			this.CustomerTextBox.Focus();
		}

		/// <summary>
		/// Picks the column by its position in Columns (index 11), so reordering columns in XAML
		/// changes which cell is edited. GetCellContent returns null for rows that are not
		/// realised; in that case only CurrentCell changes.
		/// </summary>
		public void CurrentProductFocusDiscount()
		{
			if (vticketGrid.SelectedItem != null)
			{
				vticketGrid.CurrentCell = new DataGridCellInfo(vticketGrid.SelectedItem, vticketGrid.Columns[11]);
				FrameworkElement element = vticketGrid.CurrentCell.Column.GetCellContent(vticketGrid.CurrentCell.Item);
				if (element != null)
				{
					// In the standard DataGrid cell template, the cell content's parent is the
					// DataGridCell itself.
					DataGridCell dgc = (DataGridCell)element.Parent;
					// Editing is switched on before Focus, so the editing element exists when
					// focus arrives.
					dgc.IsEditing = true;
					dgc.Focus();
					dgc.IsSelected = true;
				}
			}
		}

		/// <summary>
		/// Same steps as the discount method, using Columns index 13.
		/// </summary>
		public void CurrentProductFocusPrice()
		{
			if(vticketGrid.SelectedItem != null)
			{
				vticketGrid.CurrentCell = new DataGridCellInfo(vticketGrid.SelectedItem, vticketGrid.Columns[13]);
				FrameworkElement element = vticketGrid.CurrentCell.Column.GetCellContent(vticketGrid.CurrentCell.Item);
				if (element != null)
				{
					DataGridCell dgc = (DataGridCell)element.Parent;
					dgc.IsEditing = true;
					dgc.Focus();
					dgc.IsSelected = true;
				}
			}
		}

		/// <summary>
		/// Same steps as the discount method, using Columns index 12.
		/// </summary>
		public void CurrentProductFocusQty()
		{
			if (vticketGrid.SelectedItem != null)
			{
				vticketGrid.CurrentCell = new DataGridCellInfo(vticketGrid.SelectedItem, vticketGrid.Columns[12]);
				FrameworkElement element = vticketGrid.CurrentCell.Column.GetCellContent(vticketGrid.CurrentCell.Item);
				if (element != null)
				{
					DataGridCell dgc = (DataGridCell)element.Parent;
					dgc.IsEditing = true;
					dgc.Focus();
					dgc.IsSelected = true;
				}
			}
		}

		private void DataGrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
			DataGrid dataGrid = (DataGrid)sender;
			// DisplayIndex is the on-screen column position, not the Columns index used by the
			// focus methods. Position 6 runs the guider command, 5 the batch command, 4 does
			// nothing and any other position opens product details.
			if (dataGrid != null && dataGrid.CurrentColumn != null)
			{
				if (dataGrid.CurrentColumn.DisplayIndex == 6)
				{
					ViewCommandExecutor.RunCommand(this.tempViewModel.ProductGuiderCommand);
				}
				else if (dataGrid.CurrentColumn.DisplayIndex == 5)
				{
					ViewCommandExecutor.RunCommand(this.tempViewModel.ProductBatchCommand);
				}
				else if (dataGrid.CurrentColumn.DisplayIndex == 4)
				{
					return;
				}
				else
				{
					ViewCommandExecutor.RunCommand(this.tempViewModel.ProductDetailsCommand);
				}
			}
		}

		private void View_KeyDown(object sender, KeyEventArgs e)
		{
			// A bubbling event, so it fires only for keys no child has handled. The conditions are
			// tested in order, so Ctrl+Shift+P is matched before the Shift+F1 check.
			if ((Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)) && e.Key.Equals(Key.Escape))
			{
				ViewCommandExecutor.RunCommand(this.tempViewModel.LockCommand);
			}
			else if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) && (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)) && e.Key.Equals(Key.P))
			{
				ViewCommandExecutor.RunCommand(PosTouch.ViewModels.Menus.MenuCommandConfig.Retail_BarcodePrinterCommand);
			}
			else if ((Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)) && e.Key.Equals(Key.F1))
			{
				ViewCommandExecutor.RunCommand(this.tempViewModel.PromotionLeadCommand);
			}
			else if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) && (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)) && Keyboard.IsKeyDown(Key.D6))
			{
				frmNotSentTicketResult.ShowDlg();
			}
			else if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) && (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)) && Keyboard.IsKeyDown(Key.N))
			{
				//附加单
				ViewCommandExecutor.RunCommand(this.tempViewModel.AdditionalOrderCommand);
			}
		}

		private void CustomerTextBox_GotFocus(object sender, RoutedEventArgs e)
		{
			ViewCommandExecutor.RunCommand(this.tempViewModel.SelectCuetomGotFocusCommand);
			// The input is switched off and back on, with true passed only when the cashier lacks
			// the READONLYIC authorization.
			this.CustomerTextBox.TurnOff();
			ICashierServices cashierServices = ObjectsContainer.GetObject<ICashierServices>();
			if (!cashierServices.Authentication(CashierAuthKey.READONLYIC))
				this.CustomerTextBox.TurnOn(true);
			else
				this.CustomerTextBox.TurnOn(false);
			// 看是否显示会员识别 
			IMemberFaceServices memberFaceServices = ObjectsContainer.GetObject<IMemberFaceServices>();
			if (memberFaceServices.EnableShowMemberSearch())
			{
				if (ShoppingcartPageViewModel.Current != null && ShoppingcartPageViewModel.Current.CustomerDetectViewModel != null)
				{
					// With member search enabled, focus is forwarded to the search area's own box
					// through its callback.
					ShoppingcartPageViewModel.Current.CustomerDetectViewModel.SearchCustomerGetFocus.Invoke();
				}
			}

		}

		private void ComboBox_DropDownClosed(object sender, EventArgs e)
		{
			//关闭商户切换
			ViewCommandExecutor.RunCommand(this.tempViewModel.CloseSnCommand);
		}

		private void TextBox_Loaded(object sender, RoutedEventArgs e)
		{
			TextBox tb = sender as TextBox;
			// Wired to a TextBox Loaded event. Focus sets logical focus and SelectAll selects the
			// existing text so typing replaces it; Keyboard.Focus then moves keyboard focus.
			tb.Focus();
			tb.SelectAll();
			Keyboard.Focus(tb);
		}

		private void vticketGrid_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Add/Right adds one and Subtract/Left removes one; these keys are marked handled so
			// the grid does not also move its current cell. Up and Down stay unhandled.
			if (e.Key.Equals(Key.Add) || e.Key.Equals(Key.Right))
			{
				ViewCommandExecutor.RunCommand(this.tempViewModel.ProductAddOneCommand);
				e.Handled = true;
			}
			else if (e.Key.Equals(Key.Subtract) || e.Key.Equals(Key.Left))
			{
				ViewCommandExecutor.RunCommand(this.tempViewModel.ProductMinusOneCommand);
				e.Handled = true;
			}
			else if (e.Key.Equals(Key.Down))
			{
				// Moves the default collection view's current item and clamps it, so stepping past
				// the last row stays on the last row.
				ICollectionView dataView = CollectionViewSource.GetDefaultView(vticketGrid.ItemsSource);
				dataView.MoveCurrentToNext();
				if (dataView.IsCurrentAfterLast)
					dataView.MoveCurrentToLast();
			}
			else if (e.Key.Equals(Key.Up))
			{
				ICollectionView dataView = CollectionViewSource.GetDefaultView(vticketGrid.ItemsSource);
				dataView.MoveCurrentToPrevious();
				if (dataView.IsCurrentBeforeFirst)
					dataView.MoveCurrentToFirst();
			}
		}

		private void SearchProduct_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key.Equals(Key.Right))
			{
				ViewCommandExecutor.RunCommand(this.tempViewModel.ProductAddOneCommand);
				e.Handled = true;
			}
			else if (e.Key.Equals(Key.Left))
			{
				ViewCommandExecutor.RunCommand(this.tempViewModel.ProductMinusOneCommand);
				e.Handled = true;
			}
			else if (e.Key.Equals(Key.Down))
			{
				// The code treats OrderItemIndex as one-based: with 5 items and index 3,
				// OrderItems[3] is the fourth item. Index equal to Count means the last item, so
				// nothing moves.
				if (this.tempViewModel?.SelectOrderItem is null)
				{
					return;
				}

				if (this.tempViewModel?.SelectOrderItem?.OrderItemIndex == this.tempViewModel.OrderItems.Count)
				{
					return;
				}

				this.tempViewModel.SelectOrderItem = this.tempViewModel.OrderItems[this.tempViewModel.SelectOrderItem.OrderItemIndex];
			}
			else if (e.Key.Equals(Key.Up))
			{
				if (this.tempViewModel?.SelectOrderItem is null)
				{
					return;
				}

				// Index 1 is the first item, so Up stops there.
				if (this.tempViewModel?.SelectOrderItem?.OrderItemIndex == 1)
				{
					return;
				}

				// Index minus 2 is the previous item's zero-based slot; for example, index 3
				// selects OrderItems[1], the second item.
				if (this.tempViewModel.SelectOrderItem.OrderItemIndex - 2 >= 0)
					this.tempViewModel.SelectOrderItem = this.tempViewModel.OrderItems[this.tempViewModel.SelectOrderItem.OrderItemIndex - 2];
			}
		}

		private void DelMenuItem_Click(object sender, RoutedEventArgs e)
		{
			ViewCommandExecutor.RunCommand(this.tempViewModel.DeleteCommand);
		}

		private void ClearMenuItem_Click(object sender, RoutedEventArgs e)
		{
			ViewCommandExecutor.RunCommand(this.tempViewModel.ClearCommand);
		}

		private void vticketGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
		{
			if (sender == null || !(sender is DataGrid))
			{
				return;
			}
			DataGrid dg = sender as DataGrid;
			// Keeps the selected row scrolled into view when the selection changes through
			// commands or arrow keys.
			if (dg.SelectedItem != null)
				dg.ScrollIntoView(dg.SelectedItem);
		}

		private void vticketGrid_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// A click on the text of an editable cell that is not already editing enters edit mode
			// at once and selects that row. Any other click sends focus back to product search.
			// The event is not handled, so the grid still processes the click.
			DataGridCell cell = GetCell(e);
			if (cell != null && !cell.IsEditing && !cell.IsReadOnly)
			{
				cell.IsEditing = true;
				cell.Focus();
				if (cell.DataContext != null)
					vticketGrid.SelectedItem = cell.DataContext;
			}
			else
			{
				SelectProductGetFocus();
			}
		}

		private DataGridCell GetCell(System.Windows.Input.MouseButtonEventArgs e)
		{
			// Only clicks whose source is a TextBlock count; clicks on anything else give null.
			if (!(e?.OriginalSource is TextBlock))
				return null;

			DependencyObject dep = (DependencyObject)e.OriginalSource;

			// Walks up the visual tree to the nearest enclosing DataGridCell, ending with null at
			// the root.
			while ((dep != null) && !(dep is DataGridCell))
			{
				dep = VisualTreeHelper.GetParent(dep);
			}

			return dep as DataGridCell;
		}

		private void ComboBox_DropDownOpened(object sender, EventArgs e)
		{
			//打开商户切换
			ViewCommandExecutor.RunCommand(this.tempViewModel.OpenSnCommand);
		}

		private void Border_MouseDown(object sender, MouseButtonEventArgs e)
		{
			SearchProduct.Focus();
		}

		private void CustomerBorder_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// 找会员业务显示，聚焦查找会员内容
			IMemberFaceServices memberFaceServices = ObjectsContainer.GetObject<IMemberFaceServices>();
			// With member search enabled, the product box keeps keyboard focus and the command
			// handles customer selection; otherwise the customer box gets focus.
			if (tempViewModel != null && memberFaceServices.EnableShowMemberSearch())
			{
				SearchProduct.Focus();
				ViewCommandExecutor.RunCommand(this.tempViewModel.SelectCuetomGotFocusCommand);
			}
			else
			{
				Keyboard.Focus(CustomerTextBox);
			}
		}

		private void RetailHomeView_Loaded()
		{
			// Null when ViewBinding built no list for this view model.
			if (this.RetailHomeViewShortcutKeys != null)
			{
				foreach (var keyInfo in this.RetailHomeViewShortcutKeys)
				{
					this.AddShortcutKeyPreview(keyInfo);
				}
			}

			this.tempViewModel.OnLoad();

			// GetWindow returns null when the control is not hosted in a window; in that case the
			// Activated hook and owner handle are skipped.
			this.win = Window.GetWindow(this);
			if (this.win != null)
			{
				this.win.Activated += RetailHomeView_Activated;
				// Hands the host window's handle to the menu register.
				MenuRegisterManager.SetOwnerHandle(this.win.GetHandle());
			}
		}

		private void RetailHomeView_Unloaded()
		{
			if (this.RetailHomeViewShortcutKeys != null)
			{
				foreach (var keyInfo in this.RetailHomeViewShortcutKeys)
				{
					this.RemoveShortcutKeyPreview(keyInfo);
				}

				// Cleared and nulled so the shortcuts are not removed twice and cannot be
				// registered again with the old commands.
				this.RetailHomeViewShortcutKeys.Clear();
				this.RetailHomeViewShortcutKeys = null;
			}

			// The view model is disposed before the references to it are dropped.
			this.tempViewModel.OnDispose();
			if (this.win != null)
			{
				this.win.Activated -= RetailHomeView_Activated;
			}

			this.win = null;
			// Handlers that use tempViewModel will find it null after unload.
			this.tempViewModel = null;
			this.DataContext = null;
		}

		private void Quantity_LostFocus(object sender, RoutedEventArgs e)
		{
			// Closes the on-screen keyboard only when keyboard mode is on.
			if (GlobalProperty.IsKeyboard)
				ScreenKeyboard.Close();
		}

		private void PrintCommandClick(object sender, RoutedEventArgs e)
		{
			ViewCommandExecutor.RunCommand(this.tempViewModel.PrintCommand);
			// The command runs first; focus returns to the search box afterwards.
			this.FocusSearchBox();
		}

		private void HangOrderClick(object sender, RoutedEventArgs e)
		{
			ViewCommandExecutor.RunCommand(this.tempViewModel.HangOrderCommand);
			this.FocusSearchBox();
		}

		private void TakeOrderClick(object sender, RoutedEventArgs e)
		{
			ViewCommandExecutor.RunCommand(this.tempViewModel.TakeOrderCommand);
			this.FocusSearchBox();
		}

		private void FocusSearchBox()
		{
			// Input priority runs the focus change after the command's pending dispatcher work.
			// The IsLoaded check skips it if the command unloaded this view in the meantime.
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				if (this.IsLoaded)
				{
					Keyboard.Focus(this.SearchProduct);
				}
			}), System.Windows.Threading.DispatcherPriority.Input);
		}
	}
}
