using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Orders;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch.ViewModels.Common;
using PosTouch.ViewModels.Ticket.TicketItemForRetail;
using PosTouch.Views;
using PosTouch.Views.Pages;

namespace PosTouch.ViewModels.TicketViewModels.TicketItemForRetail
{
    /// <summary>
    /// The ticket item editor of the retail and catering tills (NewTicketItemEditor and
    /// TicketItemForCatering TicketItemEditorWindow): one cart line's quantity, the price it is sold
    /// for and its discount rate (either sets the other), its subtotal, remark, flavours
    /// (ProductAttributeViewModel) and guiders (TicketItemGuiderViewModel), with the weight a scale
    /// gives a weighed product. ConfirmCommand gives them to the line and closes the window with true;
    /// CloseCommand leaves the line as it was. Held in no part; written from the windows, their
    /// resource events and template selectors, and the carts that open it, after the leisure editor
    /// (TicketItemEditorViewModel).
    /// </summary>
    public class TicketItemForRetailViewModel : BaseWinFormViewModel<TicketItemForRetailViewModel>
    {
        private readonly bool isNeedLoadData;
        private decimal quantity;
        private decimal currentSellPrice;
        private string remark;
        private ProductAttributeViewModel productAttributeViewModel;

        /// <summary>
        /// The window showing the editor while it is open (the windows' ShowDialog sets and clears it);
        /// kept as object so the view model loads without the WPF assemblies.
        /// </summary>
        public object ticketItemWindow;

        public TicketItemForRetailViewModel(V_Ticket ticket, V_TicketItem ticketItem, bool isNeedLoadData)
        {
            Ticket = ticket;
            TicketItem = ticketItem;
            this.isNeedLoadData = isNeedLoadData;
            quantity = ticketItem.Quantity;
            currentSellPrice = ticketItem.ManualPrice ?? ticketItem.PromotionalPrice;
            remark = ticketItem.Remark;
            LeftItems = new ObservableCollection<TicketItemForRetailItemViewModel>();
            if (ticketItem.BelongProduct != null && !string.IsNullOrEmpty(ticketItem.BelongProduct.baseUnitName))
            {
                Unit = new ProductUnit { Name = ticketItem.BelongProduct.baseUnitName };
            }
        }

        public V_Ticket Ticket { get; private set; }

        public V_TicketItem TicketItem { get; private set; }

        public Product CurrentProduct
        {
            get { return TicketItem.BelongProduct; }
        }

        public string ProductName
        {
            get { return string.IsNullOrEmpty(TicketItem.Name) ? TicketItem.ProductName : TicketItem.Name; }
        }

        /// <summary>The line is new in the cart (its first edit), set by the cart that opens it.</summary>
        public bool IsFirstEdit { get; set; }

        /// <summary>Which box takes the focus when the editor opens.</summary>
        public TicketItemFocusEnum TicketItemFocus { get; set; }

        /// <summary>A booking's line: the stock is not checked.</summary>
        public bool IgnoreProductStockCheckForAppointment { get; set; }

        /// <summary>The narrow editor of price, quantity and subtotal only.</summary>
        public bool IsShowTicketItemOldModeView { get; set; }

        /// <summary>Load has read the flavours and guiders; the scale's readings are taken from then on.</summary>
        public bool DataLoaded { get; private set; }

        public ProductUnit Unit { get; private set; }

        public bool IsWeighProduct
        {
            get { return TicketItem.IsWeighProduct; }
        }

        /// <summary>
        /// The weighed product's category lets the cashier change the weighed quantity.
        /// </summary>
        public bool IsWeightProductAllowUpdateSaleQuantity { get; private set; }

        /// <summary>
        /// The weighed product of the DQ edition shows its weight box (txtNumberWeight) with the input and
        /// tare buttons.
        /// </summary>
        public bool IsWeightProductShowOldModeChoose
        {
            get { return IsWeighProduct && PosClientContext.ApplicationEdition == "PC_POS_Special_DQ"; }
        }

        /// <summary>The weight is the scale's and may not be typed.</summary>
        public bool IsWeightProductReadonly
        {
            get { return IsWeighProduct && !IsWeightProductAllowUpdateSaleQuantity; }
        }

        public ProductAttributeViewModel ProductAttributeViewModel
        {
            get { return productAttributeViewModel; }
            private set
            {
                productAttributeViewModel = value;
                NotifyPropertyChanged(o => o.ProductAttributeViewModel);
            }
        }

        public TicketItemGuiderViewModel TicketItemGuiderViewModel { get; private set; }

        /// <summary>The panels beside the price editor: the guiders and, where the product has them, its flavours.</summary>
        public ObservableCollection<TicketItemForRetailItemViewModel> LeftItems { get; private set; }

        /// <summary>The product's list price.</summary>
        public decimal Price
        {
            get { return TicketItem.Price; }
        }

        public decimal Quantity
        {
            get { return quantity; }
            set
            {
                quantity = value;
                NotifyPropertyChanged(o => o.Quantity);
                NotifyPropertyChanged(o => o.SubTotalPrice);
            }
        }

        /// <summary>The price the line is sold for.</summary>
        public decimal CurrentSellPrice
        {
            get { return currentSellPrice; }
            set
            {
                currentSellPrice = value;
                NotifyPropertyChanged(o => o.CurrentSellPrice);
                NotifyPropertyChanged(o => o.DiscountRate);
                NotifyPropertyChanged(o => o.SubTotalPrice);
            }
        }

        /// <summary>
        /// The selling price as a percentage of the list price (100 for a list price of 0); setting it sets
        /// the selling price.
        /// </summary>
        public decimal DiscountRate
        {
            get { return Price == 0m ? 100m : Math.Round(currentSellPrice / Price * 100m, 2); }
            set { CurrentSellPrice = Math.Round(Price * value / 100m, 2); }
        }

        /// <summary>The selling price times the quantity; setting it sets the selling price (for a quantity other than 0).</summary>
        public decimal SubTotalPrice
        {
            get { return Math.Round(currentSellPrice * quantity, 2); }
            set
            {
                if (quantity != 0m)
                {
                    CurrentSellPrice = Math.Round(value / quantity, 4);
                }
            }
        }

        public string Remark
        {
            get { return remark; }
            set
            {
                remark = value;
                NotifyPropertyChanged(o => o.Remark);
            }
        }

        /// <summary>
        /// Reads the product's flavours (with the line's ticked) and its guiders, and its category's
        /// permission to change a weighed quantity.
        /// </summary>
        public void Load()
        {
            if (isNeedLoadData || !DataLoaded)
            {
                LeftItems.Clear();
                TicketItemGuiderViewModel = new TicketItemGuiderViewModel(TicketItem.ProductUId, TicketItem.GuiderList);
                LeftItems.Add(new TicketItemForRetailItemViewModel { ViewModel = TicketItemGuiderViewModel });
                ProductAttributeViewModel = new ProductAttributeViewModel(CurrentProduct, TicketItem.Tags, null);
                if (ProductAttributeViewModel.ProductAttributeGroups.Count > 0)
                {
                    LeftItems.Add(new TicketItemForRetailItemViewModel { ViewModel = ProductAttributeViewModel });
                }
                if (IsWeighProduct)
                {
                    var cate = ObjectsContainer.GetObject<ICateRepository>().GetCateByProductUId(TicketItem.ProductUId);
                    IsWeightProductAllowUpdateSaleQuantity = cate != null && cate.IsAllowUpdateSaleQuantity == 1;
                }
            }
            DataLoaded = true;
            NotifyPropertyChanged(o => o.LeftItems);
        }

        /// <summary>A weighed product takes the scale's weight (in its own unit) as its quantity.</summary>
        public void SetNumberForElectronicScale(decimal weight)
        {
            if (IsWeighProduct && weight > 0m)
            {
                Quantity = weight;
            }
        }

        /// <summary>
        /// Gives the line the quantity, selling price, remark, flavours and guiders. False (nothing changed)
        /// with the reason for a quantity of 0 or less, a price below 0 or a required flavour package with
        /// nothing ticked.
        /// </summary>
        public bool Apply(out string message)
        {
            message = string.Empty;
            if (Quantity <= 0m || CurrentSellPrice < 0m)
            {
                message = "请输入正确的数量和价格".Localize();
                return false;
            }
            var tags = new List<ProductAttribute>();
            if (ProductAttributeViewModel != null)
            {
                foreach (var group in ProductAttributeViewModel.ProductAttributeGroups)
                {
                    var required = group.SelectionMode == ProductAttringSelectionMode.MultipleRequired || group.SelectionMode == ProductAttringSelectionMode.SingleRequired;
                    if (required && !group.Attributes.Any(o => o.IsSelected))
                    {
                        message = string.Format("“{0}”的口味“{1}”是必选的！".Localize(), ProductName, group.GroupName);
                        return false;
                    }
                }
                tags = ProductAttributeViewModel.GetSelectedProductAttributes();
                TicketItem.Tags = tags;
            }
            TicketItem.Quantity = Quantity;
            if (CurrentSellPrice != TicketItem.PromotionalPrice)
            {
                TicketItem.ManualPrice = CurrentSellPrice;
            }
            TicketItem.Remark = Remark;
            if (TicketItemGuiderViewModel != null)
            {
                TicketItem.GuiderList = TicketItemGuiderViewModel.SaleGuiders;
            }
            return true;
        }

        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    string message;
                    if (!Apply(out message))
                    {
                        AppMessageBox.Show(message);
                        return;
                    }
                    CloseWindow(true);
                });
            }
        }

        public IViewCommand CloseCommand
        {
            get { return new ActionCommand(o => CloseWindow(false)); }
        }

        /// <summary>The remark page: the line's remark typed or picked from the quick phrases.</summary>
        public IViewCommand QuickPhraseRemarkCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    var remarkViewModel = new RemarkViewModel { IsPage = true, Info = ProductName, RemarkContent = Remark };
                    using (var frm = ViewLocatorFactory.GetViewLocator().GoWithForm(new RemarkWithInfoPage(remarkViewModel)))
                    {
                        if (frm.ShowDialogEx() == DialogResult.OK)
                        {
                            Remark = remarkViewModel.RemarkContent;
                        }
                    }
                });
            }
        }

        private void CloseWindow(bool result)
        {
            var window = ticketItemWindow as Window;
            if (window != null)
            {
                window.DialogResult = result;
            }
        }
    }
}
