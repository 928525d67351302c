/*
 * Display row for one ticket item. It copies the uid, barcode, quantity and remark, and builds a
 * name carrying a product attribute suffix.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System.Collections.ObjectModel;

namespace PeltaLin.WebOrderModule.WriteOff.ViewModels
{
	public class ProductItemViewModel : Bindable
	{
		/// <summary>
		/// The constructor never fills this, so Tags stays null until assigned, and its setter
		/// raises change notification.
		/// </summary>
		private ObservableCollection<ProductTagViewModel> tags;

		public ProductItemViewModel(TicketItem ticketItem)
		{
			this.ProductUid = ticketItem.ProductUId;
			this.ProductName = ticketItem.Name;
			if (ticketItem.SdkProduct != null)
			{
				// attribute6 takes precedence, so name Tea with attribute6 Large gives Tea（Large）.
				// Otherwise, when attribute8 is "1", attribute1 and attribute2 are added,
				// separated by a full-width comma. Without SdkProduct the plain name is kept.
				if (!string.IsNullOrEmpty(ticketItem.SdkProduct.attribute6))
				{
					this.ProductName += string.Format("（{0}）", ticketItem.SdkProduct.attribute6);
				}
				else
				{
					if (ticketItem.SdkProduct.attribute8 == "1")
					{
						this.ProductName += string.Format("（{0}，{1}）", ticketItem.SdkProduct.attribute1, ticketItem.SdkProduct.attribute2);
					}
				}
			}
			this.Barcode = ticketItem.Barcode;
			this.Quantity = ticketItem.Quantity;
			this.Remark = ticketItem.Remark;
		}

		public ObservableCollection<ProductTagViewModel> Tags
		{
			get
			{
				return this.tags;
			}
			set
			{
				this.tags = value;
				base.RaiseNotifyPropertyChanged("Tags");
			}
		}

		public long ProductUid
		{
			get;
			set;
		}

		public string ProductName
		{
			get;
			set;
		}

		public string Barcode
		{
			get;
			set;
		}

		public decimal Quantity
		{
			get;
			set;
		}

		public string Remark
		{
			get;
			set;
		}
	}
}
