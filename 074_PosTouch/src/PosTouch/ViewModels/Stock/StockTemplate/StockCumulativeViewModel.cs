/*
 * Keeps a running list of quantity rows for one product, with a live last row that follows the
 * current scale weight, and keeps their sum in TotalQty. Entered quantities are inserted just
 * before that live row, so it stays at the end of the list. Removing or clearing rows recomputes
 * the total and the collapsed state of the first and last rows. SetWeight converts a raw reading
 * by the product's base unit and passes it through Weight into the live row. With a null product
 * the constructor returns before the list is created.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System.Collections.ObjectModel;
using System.Linq;
using System;

namespace PosTouch.ViewModels.Stock.StockTemplate
{
	public class StockCumulativeViewModel : Bindable
	{		
		public StockCumulativeViewModel(Product p, decimal[] quantityItems)
		{
			if (p == null)
				return;

			UnitName = p.baseUnitName;
			IsScaleMode = true;
			QuantityItems = new ObservableCollection<StockCumulativeItemViewModel>();
			LoadData(quantityItems);
		}

		/// <summary>
		/// 加载数据
		/// </summary>
		private void LoadData(decimal[] quantityItems)
		{
			if (quantityItems != null)
			{
				foreach (var qty in quantityItems)
				{
					QuantityItems.Add(new StockCumulativeItemViewModel(qty));

				}
			}

			// The live row is added after the loaded quantities, so it sits last; it starts from
			// the weight field, which is zero on a new instance.
			InitCurrLastItem();
		}

		#region Bindings

		/// <summary>
		/// 数量列表
		/// </summary>
		public ObservableCollection<StockCumulativeItemViewModel> QuantityItems { get; set; }

		/// <summary>
		/// 单位名称
		/// </summary>
		public string UnitName { get; set; }

		private decimal weight;

		/// <summary>
		/// 当前磅重
		/// </summary>
		public decimal Weight
		{
			set
			{
				// Equal readings return early, so the total is not re-summed and no change is
				// raised.
				if (value == weight)
					return;

				weight = value;

				RaiseNotifyPropertyChanged("Weight");

				// Pushes the new weight into the live row and recomputes TotalQty.
				SetCurrLastItem(weight);
			}
			get
			{
				return weight;
			}
		}

		private decimal totalQty;

		/// <summary>
		/// 累计数量
		/// </summary>
		public decimal TotalQty
		{
			set
			{
				totalQty = value;
				RaiseNotifyPropertyChanged("TotalQty");
			}
			get
			{
				return totalQty;
			}
		}

		private bool isScaleMode;

		/// <summary>
		/// 是否磅称模式
		/// </summary>
		public bool IsScaleMode
		{
			set
			{
				if (isScaleMode == value)
					return;

				isScaleMode = value;
				RaiseNotifyPropertyChanged("IsScaleMode");
			}
			get
			{
				return isScaleMode;
			}
		}

		#endregion

		#region Commands

		/// <summary>
		/// 切换是否磅称模式
		/// </summary>
		public IViewCommand TransModeToScaleCommand
		{
			get
			{
				return new ActionCommand(T =>
				{
					IsScaleMode = !IsScaleMode;
				});
			}
		}

		/// <summary>
		/// 删除当前项
		/// </summary>
		public IViewCommand RemoveItemCommand
		{
			get
			{
				return new ActionCommand(T =>
				{
					var item = T as StockCumulativeItemViewModel;
					if (item == null)
						return;

					QuantityItems.Remove(item);
					RefreshTotalQuantityItems();
				});
			}
		}

		/// <summary>
		/// 清空所有项
		/// </summary>
		public IViewCommand ClearItemsCommand
		{
			get
			{
				return new ActionCommand(() =>
				{
					QuantityItems.Clear();

					// Clearing also removes the live row, so a new one is built from the current
					// weight.
					InitCurrLastItem();
				});
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// 重置累计数量列表
		/// </summary>
		private void RefreshTotalQuantityItems()
		{
			TotalQty = QuantityItems.Sum(T => T.Quantity);

			//第一项收起
			var firs = QuantityItems.FirstOrDefault();
			// The first row is always collapsed; when only the live row exists, it is both first
			// and collapsed.
			if (firs != null && !firs.IsCollapsed)
			{
				firs.IsCollapsed = true;
			}

			//多于1项 特殊处理
			if (QuantityItems.Count > 1 && CurrLastItem.IsCollapsed)
			{
				CurrLastItem.IsCollapsed = false;
			}
		}

		private StockCumulativeItemViewModel CurrLastItem;

		/// <summary>
		/// 初始化总计行
		/// </summary>
		private void InitCurrLastItem()
		{
			CurrLastItem = new StockCumulativeItemViewModel(weight);
			CurrLastItem.IsPopupReadOnly = true;
			QuantityItems.Add(CurrLastItem);

			RefreshTotalQuantityItems();
		}

		/// <summary>
		/// 设置当前项模式
		/// </summary>
		public void SetCurrLastItem(decimal qty)
		{
			CurrLastItem?.SetQuantity(qty);

			// Includes the live row: rows 2 and 3 with a live weight of 1.5 give 6.5.
			TotalQty = QuantityItems.Sum(T => T.Quantity);
		}

		/// <summary>
		/// 添加新增量
		/// </summary>
		/// <param name="txtQty"></param>
		public void AddItems(string txtQty)
		{
			decimal newQty = default(decimal);

			//0或者无效值 不添加
			if (!decimal.TryParse(txtQty, out newQty)
				|| newQty == decimal.Zero)
				return;

			//原项列表
			int index = QuantityItems.Count - 1;
			if (index < 0)
				index = 0;

			QuantityItems.Insert(index, new StockCumulativeItemViewModel(newQty));

			RefreshTotalQuantityItems();
		}

		/// <summary>
		/// 设置当前磅重
		/// </summary>
		public void SetWeight(decimal weight)
		{
			// The converted value goes through the Weight setter, which also updates the live row
			// and the total.
			Weight = ConversionHelper.GetConversionQty(weight, UnitName);
		}

		#endregion
	}

	public class StockCumulativeItemViewModel : Bindable
	{
		public StockCumulativeItemViewModel(decimal quantity)
		{
			Quantity = quantity;
			// AbsQuantity holds the magnitude, so -2 stores 2 here.
			AbsQuantity = Math.Abs(quantity);
		}

		/// <summary>
		/// 数量
		/// </summary>
		public decimal Quantity { get; set; }

		/// <summary>
		/// 绝对数量
		/// </summary>
		public decimal AbsQuantity { get; set; }

		private bool isCollapsed;
		/// <summary>
		/// 收起状态
		/// </summary>
		public bool IsCollapsed
		{
			set
			{
				isCollapsed = value;
				RaiseNotifyPropertyChanged("IsCollapsed");
			}
			get
			{
				return isCollapsed;
			}
		}

		private bool isPopupReadOnly;
		/// <summary>
		/// Popup菜单是否只读
		/// </summary>
		public bool IsPopupReadOnly
		{
			set
			{
				isPopupReadOnly = value;
				RaiseNotifyPropertyChanged("IsPopupReadOnly");
			}
			get
			{
				return isPopupReadOnly;
			}
		}

		public void SetQuantity(decimal quantity)
		{
			Quantity = quantity;
			AbsQuantity = Math.Abs(quantity);
			// Only AbsQuantity raises a change here; Quantity changes without notification.
			RaiseNotifyPropertyChanged("AbsQuantity");
		}
	}
}
