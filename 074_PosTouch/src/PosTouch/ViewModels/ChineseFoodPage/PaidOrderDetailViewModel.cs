/*
 * Backs a dialog that lists settled orders, one entry per order showing payment time, amount and
 * the ordered dishes. The window view model builds an item view model for each order and keeps one
 * selected; each item's select command calls SelectItem on the parent. Within an item, combo
 * components are gathered under one package row. Rows sit under batch headers that show the order
 * time and who placed the batch.
 */
using PeltaLin;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.HostExtension.Common;
using Newtonsoft.Json;
using PeltaLin.Core;
using PosTouch.Views;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public class PaidOrderDetailViewModel : BaseWPFViewModel<PaidOrderDetailViewModel>
	{
		/// <summary>
		/// Set by the code that opens the dialog; while it is null, CloseCommand does nothing.
		/// </summary>
		public System.Windows.Window PaidOrderDetailWindow;

		public ObservableCollection<PaidOrderDetailItemViewModel> OrderItems
		{
			get
			{
				return this.orderItems;
			}
			set
			{
				this.orderItems = value;
				base.NotifyPropertyChanged((PaidOrderDetailViewModel T) => T.OrderItems);
			}
		}

		public PaidOrderDetailItemViewModel SelectedItem
		{
			get
			{
				return this.selectedItem;
			}
			set
			{
				this.selectedItem = value;
				base.NotifyPropertyChanged((PaidOrderDetailViewModel T) => T.SelectedItem);
			}
		}

		public PaidOrderDetailViewModel(IEnumerable<PendingOrderExtend> orderExtends)
		{
			this.InitData(orderExtends);
		}

		/// <summary>
		/// Orders are listed in input order and the first becomes SelectedItem, though its IsSelect
		/// flag stays false until SelectItem runs.
		/// </summary>
		private void InitData(IEnumerable<PendingOrderExtend> orderExtends)
		{
			this.OrderItems = new ObservableCollection<PaidOrderDetailItemViewModel>();
			if (orderExtends != null && orderExtends.Count<PendingOrderExtend>() > 0)
			{
				foreach (PendingOrderExtend orderExtend in orderExtends)
				{
					PaidOrderDetailItemViewModel paidOrderDetailItemViewModel = new PaidOrderDetailItemViewModel(orderExtend, this);
					this.OrderItems.Add(paidOrderDetailItemViewModel);
				}
				this.SelectedItem = this.OrderItems.FirstOrDefault<PaidOrderDetailItemViewModel>();
			}
		}

		/// <summary>
		/// Selection compares by reference: the given item gets IsSelect true and all others false.
		/// SelectedItem is then read back from the flags, so an item not in the list leaves
		/// SelectedItem null.
		/// </summary>
		public void SelectItem(PaidOrderDetailItemViewModel selectItem)
		{
			if (this.OrderItems != null && this.OrderItems.Any<PaidOrderDetailItemViewModel>())
			{
				foreach (PaidOrderDetailItemViewModel paidOrderDetailItemViewModel in this.OrderItems)
				{
					paidOrderDetailItemViewModel.IsSelect = (paidOrderDetailItemViewModel == selectItem);
				}
				this.SelectedItem = this.OrderItems.FirstOrDefault((PaidOrderDetailItemViewModel T) => T.IsSelect);
			}
		}

		public IViewCommand CloseCommand
		{
			get
			{
				return new ActionCommand(delegate (object obj)
				{
					if (this.PaidOrderDetailWindow != null)
					{
						// Setting DialogResult needs a window opened with ShowDialog; WPF throws
						// otherwise.
						this.PaidOrderDetailWindow.DialogResult = new bool?(false);
						this.PaidOrderDetailWindow.Close();
					}
				});
			}
		}

		private ObservableCollection<PaidOrderDetailItemViewModel> orderItems;

		private PaidOrderDetailItemViewModel selectedItem;
	}
	/// <summary>
	/// Display data for one paid order. If the order, its items or its payments are missing or
	/// empty, the constructor leaves every display property unset.
	/// </summary>
	public class PaidOrderDetailItemViewModel : BaseWPFViewModel<PaidOrderDetailItemViewModel>
	{
		public string DateTimeInfo { get; set; }

		public string PayInfo { get; set; }

		private PaidOrderDetailViewModel parentViewModel { get; set; }

		public bool IsSelect
		{
			get
			{
				return this.isSelect;
			}
			set
			{
				this.isSelect = value;
				base.NotifyPropertyChanged((PaidOrderDetailItemViewModel T) => T.IsSelect);
			}
		}

		public IViewCommand SelectCommand
		{
			get
			{
				return new ActionCommand(delegate (object obj)
				{
					this.parentViewModel.SelectItem(this);
				});
			}
		}

		public ObservableCollection<PaidOrderItemViewModel> ProductItems
		{
			get
			{
				return this.productItems;
			}
			set
			{
				this.productItems = value;
				base.NotifyPropertyChanged((PaidOrderDetailItemViewModel T) => T.ProductItems);
			}
		}

		public PaidOrderDetailItemViewModel(PendingOrderExtend orderExtend, PaidOrderDetailViewModel paidOrderDetailViewModel)
		{
			this.parentViewModel = paidOrderDetailViewModel;
			// Payment methods are loaded from the repository for every item view model, before the
			// input checks.
			IEnumerable<PayMethodSwitch> allPayments = ObjectsContainer.GetObject<IPaymentRepository>(false).GetAllPayments(true, false, false);
			if (orderExtend != null && orderExtend.Items != null && orderExtend.Items.Count<PendingOrderItem>() > 0 && orderExtend.Order != null && orderExtend.Payments != null && orderExtend.Payments.Count<PendingOrderPayment>() > 0)
			{
				this.BuildOrderItems(orderExtend.Items.ToList<PendingOrderItem>());
				// Only the first payment is shown; any further payments are ignored.
				PendingOrderPayment pendingOrderPayment = orderExtend.Payments.FirstOrDefault<PendingOrderPayment>();
				this.DateTimeInfo = string.Format(LocalizeExtensions.Localize("支付时间：{0}"), pendingOrderPayment.CreatedDateTime.ToString("yyyy-MM-dd HH:mm:ss"));
				// The amount line appears only when the first payment's method code matches one
				// from the payment repository. Otherwise PayInfo stays null, while the time line
				// is still set.
				if (((allPayments != null) ? allPayments.FirstOrDefault((PayMethodSwitch T) => T.PayMethodCode == pendingOrderPayment.PayMethodCode) : null) != null)
				{
					this.PayInfo = string.Format(LocalizeExtensions.Localize("支付金额：{0}"), pendingOrderPayment.Amount);
				}
			}
		}

		/// <summary>
		/// Builds the rows in two passes. The first walks the items in order, making a numbered row
		/// per plain item and one package row per combo batch. The second groups rows by header
		/// text and flags the first row of each group. For plain P, combo C1 and C2 of batch X,
		/// then plain Q, the rows are P 1, package X 2 holding C1 and C2, and Q 3.
		/// </summary>
		private void BuildOrderItems(List<PendingOrderItem> items)
		{
			if (items == null)
			{
				return;
			}
			// Products for all items are loaded in one repository call and then matched per item
			// by uid; a row whose product is not found gets null.
			IEnumerable<Product> poductListByUids = ObjectsContainer.GetObject<IProductRepository>(false).GetPoductListByUids(from T in items
																																select T.ProductUid);
			List<PaidOrderItemViewModel> list = new List<PaidOrderItemViewModel>();
			int num = 1;
			// The header text carries over between iterations, so an item without an OrderBatch
			// reuses the previous item's header. Leading items without one get an empty header.
			string text = "";
			foreach (PendingOrderItem pendingOrderItem in items)
			{
				if (pendingOrderItem.OrderBatch != null)
				{
					text = string.Format(LocalizeExtensions.Localize("{0}：{1}{2}  {3}"), new object[]
					{
						pendingOrderItem.OrderBatch.IsInitialOrder ? LocalizeExtensions.Localize("落单时间") : LocalizeExtensions.Localize("加单时间"),
						pendingOrderItem.OrderBatch.CreatedDateTime.ToString("HH:mm:ss"),
						OrderBatchTableTransferDisplayHelper.GetDirectSourceSuffix(pendingOrderItem.OrderBatch),
						this.GetGuidersInfo(pendingOrderItem.OrderBatch)
					});
				}
				// An item counts as a combo component if it has a combo group uid or a batch
				// number. The package is found by batch number alone, so the same combo in
				// different batches gets separate packages.
				if (pendingOrderItem.PromotionComboGroupUid > 0L || !string.IsNullOrEmpty(pendingOrderItem.PromotionComboGroupBatchNo))
				{
					PaidOrderItemViewModel paidOrderItemViewModel = list.FirstOrDefault((PaidOrderItemViewModel T) => T.OrderItemType == ChineseFoodOrderItemType.Package && T.GroupBatchNo == pendingOrderItem.PromotionComboGroupBatchNo);
					if (paidOrderItemViewModel == null)
					{
						// The first component of a batch creates the package row with the combo's
						// name, quantity and price, and only this row takes a row number and
						// header.
						PaidOrderItemViewModel paidOrderItemViewModel2 = new PaidOrderItemViewModel();
						paidOrderItemViewModel2.Name = pendingOrderItem.PromotionComboGroupName;
						paidOrderItemViewModel2.Quantity = pendingOrderItem.PromotionComboGroupQuantity;
						paidOrderItemViewModel2.Price = pendingOrderItem.PromotionComboGroupSellPrice;
						paidOrderItemViewModel2.SellPrice = pendingOrderItem.PromotionComboGroupSellPrice;
						paidOrderItemViewModel2.PromotionalPrice = pendingOrderItem.PromotionComboGroupSellPrice;
						paidOrderItemViewModel2.GroupBatchUId = pendingOrderItem.PromotionComboGroupUid;
						paidOrderItemViewModel2.GroupBatchNo = pendingOrderItem.PromotionComboGroupBatchNo;
						paidOrderItemViewModel2.DishesStatus = pendingOrderItem.DishesStatus;
						paidOrderItemViewModel2.PackageItems = new ObservableCollection<PaidOrderItemViewModel>();
						PaidOrderItemViewModel paidOrderItemViewModel3 = new PaidOrderItemViewModel(pendingOrderItem, poductListByUids.FirstOrDefault((Product t) => t.uId == pendingOrderItem.ProductUid))
						{
							IsShowTopLine = true
						};
						// The package subtotal is the sum of its components' subtotals, not the
						// combo price times quantity.
						paidOrderItemViewModel2.Subtotal += paidOrderItemViewModel3.Subtotal;
						paidOrderItemViewModel2.PackageItems.Add(paidOrderItemViewModel3);
						paidOrderItemViewModel2.OrderItemIndex = num++;
						paidOrderItemViewModel2.DgvGroupInfo = text;
						paidOrderItemViewModel2.OrderItemType = ChineseFoodOrderItemType.Package;
						list.Add(paidOrderItemViewModel2);
					}
					else
					{
						PaidOrderItemViewModel paidOrderItemViewModel4 = new PaidOrderItemViewModel(pendingOrderItem, poductListByUids.FirstOrDefault((Product t) => t.uId == pendingOrderItem.ProductUid));
						paidOrderItemViewModel.Subtotal += paidOrderItemViewModel4.Subtotal;
						paidOrderItemViewModel.PackageItems.Add(paidOrderItemViewModel4);
					}
				}
				else
				{
					list.Add(new PaidOrderItemViewModel(pendingOrderItem, poductListByUids.FirstOrDefault((Product t) => t.uId == pendingOrderItem.ProductUid))
					{
						OrderItemIndex = num++,
						DgvGroupInfo = text
					});
				}
			}
			// GroupBy keeps keys in order of first appearance and rows in their original order
			// within each key. Rows that share a header but are separated by others are therefore
			// pulled together under its first occurrence.
			List<PaidOrderItemViewModel> list2 = new List<PaidOrderItemViewModel>();
			IEnumerable<IGrouping<string, PaidOrderItemViewModel>> enumerable = from T in list
																				group T by T.DgvGroupInfo;
			if (enumerable != null && enumerable.Count<IGrouping<string, PaidOrderItemViewModel>>() > 0)
			{
				foreach (IGrouping<string, PaidOrderItemViewModel> grouping in enumerable)
				{
					int num2 = 0;
					foreach (PaidOrderItemViewModel paidOrderItemViewModel5 in grouping)
					{
						// Only the first row of each group shows the header.
						if (num2++ == 0)
						{
							paidOrderItemViewModel5.IsShowDgvGroupInfo = true;
						}
						list2.Add(paidOrderItemViewModel5);
					}
				}
			}
			this.ProductItems = new ObservableCollection<PaidOrderItemViewModel>(list2);
		}

		/// <summary>
		/// Picks the operator text for a batch in priority order. The guiders recorded on the batch
		/// come first, then a self-service label when the batch came from self-service with a
		/// source number. After that comes the cashier's name, then a none label.
		/// </summary>
		private string GetGuidersInfo(OrderBatch orderBatch)
		{
			if (orderBatch == null)
			{
				return LocalizeExtensions.Localize("操作人员：无");
			}
			// Guiders holds a JSON list. A null, empty or literal "null" string (any case) skips
			// it, and a list that comes back null or empty falls through to the later checks.
			if (orderBatch.Guiders != null && orderBatch.Guiders.ToLower() != "null" && orderBatch.Guiders.Count<char>() > 0)
			{
				List<SaleGuider> list = JsonHelper.ToObject<List<SaleGuider>>(orderBatch.Guiders, null);
				string text = "";
				if (list != null && list.Count > 0)
				{
					foreach (SaleGuider saleGuider in list)
					{
						// Entries are joined as name then job number, separated by the ideographic
						// comma, with the trailing one trimmed. Two guiders A 01 and B 02 give "A
						// 01、B 02".
						text = text + saleGuider.GuiderName + " " + saleGuider.GuiderJobNumber + "、";
					}
					return LocalizeExtensions.Localize("操作人员：") + text.TrimEnd(new char[]
					{
						'、'
					});
				}
			}
			if (orderBatch.SourceType == PendingOrderSourceType.SelfServiceOrder && !string.IsNullOrEmpty(orderBatch.SourceNumber))
			{
				return LocalizeExtensions.Localize("扫码点餐");
			}
			// A cashier uid that CashierManager cannot resolve falls through to the none label.
			if (orderBatch.CashierUid > 0L)
			{
				Cashier cashierByUId = CashierManager.GetCashierByUId(orderBatch.CashierUid);
				if (cashierByUId != null)
				{
					return LocalizeExtensions.Localize("操作人员：") + cashierByUId.Name;
				}
			}
			return LocalizeExtensions.Localize("操作人员：无");
		}

		private bool isSelect;

		private ObservableCollection<PaidOrderItemViewModel> productItems;
	}
}
