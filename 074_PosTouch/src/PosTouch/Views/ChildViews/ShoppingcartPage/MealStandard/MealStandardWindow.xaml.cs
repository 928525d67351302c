/*
 * Lets the user build meal-standard items for a ticket. A ProductSelectorView is created in code
 * and placed in productCenter, and its selections go through the nested MealStandardHandler into
 * MealStandardViewModel.AddMealStandardItem. The handler also keeps this window so it can scroll
 * the item list to the end after adding. A numeric keyboard sets MealStandardAmount, submit asks
 * the view model to validate before closing with a true result, and two buttons page the item
 * ScrollViewer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Newtonsoft.Json;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Core.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;

namespace PosTouch.Views.ChildViews.ShoppingcartPage.MealStandard
{
	/// <summary>
	/// MealStandardWindow.xaml 的交互逻辑
	/// </summary>
	public partial class MealStandardWindow : PeltaLin.UIKit.Controls.WindowEx
	{
		/// <summary>
		/// Receives the selector's callbacks. Only OnSelected does any work; removals are ignored,
		/// and every search keyword is accepted by returning true.
		/// </summary>
		public class MealStandardHandler : PeltaLin.Domain.Objects.IProductHandler
		{
			private PeltaLin.ProductModule.Views.ProductSelectorView productSelectorView;

			private PosTouch.ViewModels.MealStandardViewModel _mealStandardViewModel;

			private PosTouch.Views.ChildViews.ShoppingcartPage.MealStandard.MealStandardWindow _mealStandardWindow;

			public MealStandardHandler(PeltaLin.ProductModule.Views.ProductSelectorView productSelectorView, PosTouch.ViewModels.MealStandardViewModel mealStandardViewModel, PosTouch.Views.ChildViews.ShoppingcartPage.MealStandard.MealStandardWindow mealStandardWindow)
			{
				this.productSelectorView = productSelectorView;
				_mealStandardViewModel = mealStandardViewModel;
				_mealStandardWindow = mealStandardWindow;
			}

			public void OnRemoved(PeltaLin.Domain.Objects.ProductSelectorFunctionEntry functionEntry, PeltaLin.Domain.Objects.ProductSelectorEntry entry, PeltaLin.Domain.Objects.NodeSelectedResult productSelected)
			{
			}

			public bool OnSearchKeyChanged(string keyword)
			{
				return true;
			}

			public void OnSelected(PeltaLin.Domain.Objects.ProductSelectorFunctionEntry functionEntry, PeltaLin.Domain.Objects.ProductSelectorEntry entry, PeltaLin.Domain.Objects.NodeSelectedResult productSelected)
			{
				// Two kinds of selection are handled, each checked by both its NodeType string and
				// its runtime type: a regular product, and a temporary-product node that carries
				// the category to create one in. Any other node is ignored.
				if (productSelected.NodeType.Equals("Product") && productSelected is PeltaLin.Domain.Objects.ProductSelectedResult)
				{
					IEnumerable<PeltaLin.Domain.Objects.Product> products = (productSelected as PeltaLin.Domain.Objects.ProductSelectedResult).Products;
					// Only the first product in the result is used. A null or empty list, or a
					// missing view model, ends the call without clearing the keyword.
					if (products != null && products.Count() > 0 && _mealStandardViewModel != null)
					{
						PeltaLin.Domain.Objects.Product product = products.ToList()[0];
						decimal one = decimal.One;
						// Stock is computed with the quantity already on this ticket taken into
						// account. The text it returns, when not empty, is placed in front of the
						// shortage message.
						decimal qtyInCart = _mealStandardViewModel.Ticket.getQtyInCart(product.uId);
						string text = null;
						decimal productStock = ProductManager.GetProductStock(product, qtyInCart, out text);
						PeltaLin.Domain.Objects.UserOption val = PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.IUserOptionRepository>(false).Get();
						// The stock block applies only when the computed stock is below 0.01 and
						// the user option that disallows sales below zero is on. The limited-stock
						// check then runs for one more unit than is in the cart (two in the cart
						// means it checks 3), and a true result rejects the selection.
						if (productStock < 0.01m && PeltaLin.Domain.Objects.UserOptionExtensions.DisableSaleWithStockBelowZero(val))
						{
							ProductStock val2;
							if (SearchProductHelper.CheckLimitedStockForProduct(product, qtyInCart + one, out val2, "SELL"))
							{
								string text2 = "";
								// The message is chosen in order: a no-stock text naming the
								// product when its recorded stock is zero or less, then the text
								// from GetProductStock plus a shortage note, then a generic
								// shortage note.
								if (product.stock <= 0m)
								{
									text2 = "当前商品【" + product.name + "】没有库存，请先进货吧";
								}
								else if (!string.IsNullOrEmpty(text))
								{
									text2 = text + "库存不足";
								}
								else
								{
									text2 = "当前商品库存不足";
								}
								AppMessageBox.Show(text2, System.Windows.Forms.FormStartPosition.CenterScreen, null);
								return;
							}
						}
						// A product entry is added straight to the view model's ticket. An image
						// entry first builds the item against a new empty V_Ticket and opens the
						// ticket item editor, and adds the item only when the editor returns true.
						if (entry == PeltaLin.Domain.Objects.ProductSelectorEntry.ProductEntry)
						{
							PeltaLin.Domain.Objects.V_Ticket ticket2 = _mealStandardViewModel.Ticket;
							PosTouch.ViewModels.TicketViewModels.TicketItemForRetail.TicketItemForRetailViewModel val8 = _mealStandardViewModel.Bulid(ticket2, product);
							_mealStandardViewModel.AddMealStandardItem(val8);
						}
						else if (entry == PeltaLin.Domain.Objects.ProductSelectorEntry.ImageEntry)
						{
							Application.Current.Dispatcher.Invoke((Action)delegate
							{
								PeltaLin.Domain.Objects.V_Ticket ticketParm = new PeltaLin.Domain.Objects.V_Ticket();
								PosTouch.ViewModels.TicketViewModels.TicketItemForRetail.TicketItemForRetailViewModel val9 = _mealStandardViewModel.Bulid(ticketParm, product);
								bool? flag = global::PosTouch.Views.ChildViews.Ticket.TicketItemEdtor.NewTicketItemEditor.TicketItemEditorWindow.ShowDialog(val9);
								if (flag.GetValueOrDefault() == true && flag.HasValue)
								{
									_mealStandardViewModel.AddMealStandardItem(val9);
								}
							});
						}
						// Reached for every entry kind once a product passes the stock check, so
						// the search box is cleared and the list scrolled to its end.
						productSelectorView.ClearKeyWord();
						_mealStandardWindow.MealStandardScrollViewer.ScrollToEnd();
					}
				}
				else if (productSelected.NodeType.Equals("TempProduct") && productSelected is PeltaLin.Domain.Objects.TempProductSelectedResult)
				{
					PeltaLin.Domain.Objects.TempProductSelectedResult val3 = (PeltaLin.Domain.Objects.TempProductSelectedResult)productSelected;
					if (val3 != null)
					{
						PeltaLin.Domain.Objects.Category currentCategory = val3.CurrentCategory;
						if (currentCategory != null)
						{
							PeltaLin.Domain.Events.RequestCashierManagerEventArgs val4 = new PeltaLin.Domain.Events.RequestCashierManagerEventArgs();
							// Creating a temporary product needs the OrderNoWork cashier
							// authorization, with EnableUseCashierManagerAuth set. Nothing happens
							// unless the raised event leaves IsSuccessed true.
							val4.CashierAuthVerify = new PeltaLin.Domain.Objects.CashierAuthVerify(PeltaLin.Domain.Objects.CashierAuthKey.OrderNoWork, true, 1L);
							val4.EnableUseCashierManagerAuth = true;
							new PeltaLin.Domain.Events.RequestCashierManagerEvent().RaiseEvent(val4);
							if (val4.IsSuccessed)
							{
								PosTouch.ViewModels.TemporaryProductViewModel temporaryProductViewModel = new PosTouch.ViewModels.TemporaryProductViewModel(currentCategory);
								// The add page is shown as a modal Windows Forms form through the
								// view locator. The using block disposes the form, and only an OK
								// result adds the item.
								using (System.Windows.Forms.Form form = ViewLocatorFactory.GetViewLocator().GoWithForm(new PosTouch.Views.Pages.AddTemporaryProductPage(temporaryProductViewModel)))
								{
									if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
									{
										PeltaLin.Domain.Objects.V_Ticket ticket = _mealStandardViewModel.Ticket;
										PosTouch.ViewModels.TicketViewModels.TicketItemForRetail.TicketItemForRetailViewModel val5 = _mealStandardViewModel.Bulid(ticket, temporaryProductViewModel.CurrentProuct);
										// The price and quantity entered in the dialog are set
										// both on the underlying TicketItem and on the item view
										// model's own Quantity and CurrentSellPrice.
										val5.TicketItem.Price = temporaryProductViewModel.SellPrice;
										val5.TicketItem.Quantity = temporaryProductViewModel.Quantity;
										val5.Quantity = temporaryProductViewModel.Quantity;
										val5.CurrentSellPrice = temporaryProductViewModel.SellPrice;
										// AdditionalInfo is created with the new product's uid
										// only when it is missing; existing info is kept and just
										// gains the temporary product detail.
										if (val5.TicketItem.AdditionalInfo == null)
										{
											val5.TicketItem.AdditionalInfo = new PeltaLin.Domain.Objects.PendingOrderItemAdditionalInfoExt
											{
												ProductUid = temporaryProductViewModel.CurrentProuct.uId
											};
										}
										PeltaLin.Domain.Objects.PendingOrderItemAdditionalInfoExt additionalInfo = val5.TicketItem.AdditionalInfo;
										PeltaLin.Domain.Objects.TemporaryProductDetail val6 = new PeltaLin.Domain.Objects.TemporaryProductDetail();
										// The detail stores the product as JSON together with the
										// uids of the printers chosen in the dialog. A null
										// printer collection leaves PrinterUids null rather than
										// empty.
										val6.Product = JsonHelper.ToJson<PeltaLin.Domain.Objects.Product>(temporaryProductViewModel.CurrentProuct, (JsonSerializerSettings)null);
										PeltaLin.Domain.Objects.TemporaryProductDetail val7 = val6;
										ObservableCollection<PeltaLin.ProductModule.ViewModels.ProductEditorPringTagViewModel> userPrinters = temporaryProductViewModel.UserPrinters;
										IEnumerable<long> p16;
										if (userPrinters == null)
										{
											p16 = null;
										}
										else
										{
											p16 = userPrinters.Select<PeltaLin.ProductModule.ViewModels.ProductEditorPringTagViewModel, long>(new Func<PeltaLin.ProductModule.ViewModels.ProductEditorPringTagViewModel, long>((PeltaLin.ProductModule.ViewModels.ProductEditorPringTagViewModel T) => T.UserPrinterUId));
										}
										val7.PrinterUids = p16;
										((PeltaLin.Domain.Objects.PendingOrderItemAdditionalInfo)additionalInfo).TemporaryProductDetail = val6;
										_mealStandardViewModel.AddMealStandardItem(val5);
										PosTouch.ViewModels.ShoppingcartViewModel.Current.SetTemporaryProduct(temporaryProductViewModel.CurrentProuct);
									}
								}
							}
						}
					}
				}
			}
		}

		private PosTouch.ViewModels.MealStandardViewModel _mealStandardViewModel;

		private PeltaLin.ProductModule.Views.ProductSelectorView productSelectorView;

		public MealStandardWindow(PosTouch.ViewModels.MealStandardViewModel mealStandardViewModel)
		{
			// The setting is read before the selector is built: the create-temporary-product node
			// is shown only when ENABLE_TEMPORARY_FOOD equals "1".
			bool value = ObjectsContainer.GetObject<ISystemSettingRepository>(false).EqualsValue(SystemSettingKey.ENABLE_TEMPORARY_FOOD, "1", string.Empty);
			InitializeComponent();
			Loaded += new RoutedEventHandler(MealStandardWindow_Loaded);
			// The handler gets this same selector instance so it can clear the selector's keyword,
			// and it is attached before the selector is added to productCenter.
			productSelectorView = new PeltaLin.ProductModule.Views.ProductSelectorView();
			PeltaLin.Domain.Objects.ProductSelectorViewSetting val = new PeltaLin.Domain.Objects.ProductSelectorViewSetting();
			val.EnableShowCreateCategoryNode = false;
			val.EnableShowCreateProductNode = false;
			val.EnableShowCreateTempProductNode = value;
			val.EnableShowPassProductCategoryNode = false;
			val.EnableShowPromotionComboNode = false;
			val.EnableShowNullBarcodeProductNode = false;
			val.SearchPromotionComboEnabled = false;
			val.StartMode = PeltaLin.Domain.Objects.ProductSelectorMode.ProductCategroySelector;
			val.ProductHandler = new MealStandardHandler(productSelectorView, mealStandardViewModel, this);
			PeltaLin.Domain.Objects.ProductSelectorViewSetting selectorView = val;
			productSelectorView.SetProductHandler(selectorView);
			productCenter.Children.Add(productSelectorView);
			DataContext = _mealStandardViewModel = mealStandardViewModel;
		}

		private void MealStandardWindow_Loaded(object sender, RoutedEventArgs e)
		{
		}

		private void btnBack_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void btnMealStandard_Click(object sender, RoutedEventArgs e)
		{
			// Only a true result from the keyboard copies its mealStandardNumeric into
			// MealStandardAmount and refreshes the view model; cancelling leaves the amount as it
			// was.
			MealStandardNumericKeyboard mealStandardNumericKeyboard = new MealStandardNumericKeyboard();
			mealStandardNumericKeyboard.SetOwner(this);
			bool? val = mealStandardNumericKeyboard.ShowDialog();
			bool? flag = val;
			if (flag.GetValueOrDefault() == true && flag.HasValue)
			{
				PosTouch.ViewModels.MealStandardViewModel mealStandardViewModel = _mealStandardViewModel;
				if (mealStandardViewModel != null)
				{
					decimal mealStandardNumeric = mealStandardNumericKeyboard.mealStandardNumeric;
					mealStandardViewModel.MealStandardAmount = mealStandardNumeric;
					mealStandardViewModel.Refresh();
				}
			}
		}

		private void btnSubmit_Click(object sender, RoutedEventArgs e)
		{
			if (_mealStandardViewModel != null)
			{
				string message = string.Empty;
				// SubmitCommand reports failure through its return value, and the alert is owned
				// by this window. When the message is empty, the alert asks the user to pick items
				// first; on success the window closes with a true DialogResult.
				bool flag = _mealStandardViewModel.SubmitCommand(out message);
				if (!flag)
				{
					IMessageController val = InstanceFactory.GetObject<IMessageController>((string)null, false);
					val.SetOwner(this);
					if (!string.IsNullOrEmpty(message))
					{
						val.Alert(message, (string)null, (string)null, (string)null);
					}
					else
					{
						val.Alert("请先选择排菜商品！".Localize(), (string)null, (string)null, (string)null);
					}
				}
				else
				{
					DialogResult = flag;
					Close();
				}
			}
		}

		private void btnDown_Click(object sender, RoutedEventArgs e)
		{
			// Moves one viewport minus 50 toward the top and stops at 0. For example, offset 300
			// with viewport 200 goes to 150, while offset 100 goes to 0.
			double num = MealStandardScrollViewer.ContentVerticalOffset - MealStandardScrollViewer.ViewportHeight + 50.0;
			if (0.0 < num)
			{
				MealStandardScrollViewer.ScrollToVerticalOffset(num);
			}
			else
			{
				MealStandardScrollViewer.ScrollToVerticalOffset(0.0);
			}
		}

		private void btnUp_Click(object sender, RoutedEventArgs e)
		{
			// Moves one viewport minus 50 toward the bottom and stops at ScrollableHeight. For
			// example, with viewport 200 and scrollable height 500, offset 0 goes to 150, while
			// offset 400 stops at 500.
			double num = MealStandardScrollViewer.ContentVerticalOffset + MealStandardScrollViewer.ViewportHeight - 50.0;
			if (MealStandardScrollViewer.ScrollableHeight > num)
			{
				MealStandardScrollViewer.ScrollToVerticalOffset(num);
			}
			else
			{
				MealStandardScrollViewer.ScrollToVerticalOffset(MealStandardScrollViewer.ScrollableHeight);
			}
		}
	}
}
