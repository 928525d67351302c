/*
 * Exchanges products by extending the partial return flow. The user first picks which returned
 * items and quantities to give back, then picks replacement products in a separate view.
 * Returned-item selections and replacements are kept in private observable collections, and the
 * view reads them through read-only wrappers. The commands add or remove entries in those
 * collections. If the user leaves the replacement view without choosing any replacements, the base
 * return operation runs instead.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace PeltaLin.TicketModule.ViewModels
{
    class TicketReplaceProductViewModel : TicketReturnPartialProductViewModel
    {
        /// <summary>
        /// Receives the results from the product selector dialog. Only selection is handled here,
        /// and removal and search changes are ignored.
        /// </summary>
        class ProductHandler : IProductHandler
        {
            public void OnRemoved(ProductSelectorFunctionEntry functionEntry, ProductSelectorEntry entry, NodeSelectedResult productSelected)
            {
            }

            public bool OnSearchKeyChanged(string keyword)
            {
                return false;
            }

            public void OnSelected(ProductSelectorFunctionEntry functionEntry, ProductSelectorEntry entry, NodeSelectedResult productSelected)
            {
                // Replaces the previous selection each time. A result of any other type gives an
                // empty list rather than null.
                SelectedProducts = (productSelected as ProductSelectedResult)?.Products ?? new List<Product>();
            }

            public IEnumerable<Product> SelectedProducts { get; set; }
        }

        /// <summary>
        /// Backs NeedPayAmount and starts at 0.
        /// </summary>
        private decimal _needPayAmount = 0;
        private ObservableCollection<ReturnedProductInfoViewModel> _selectedReturnedProducts = new ObservableCollection<ReturnedProductInfoViewModel>();
        private ObservableCollection<ReplacedProductInfoViewModel> _replacedProducts = new ObservableCollection<ReplacedProductInfoViewModel>();

        public TicketReplaceProductViewModel(TicketSelectorViewModel ticketSelector) :base(ticketSelector)
        {
            // The read-only wrappers show later changes to the private collections, so the view
            // sees each add and remove.
            ReplacedProducts = new ReadOnlyObservableCollection<ReplacedProductInfoViewModel>(_replacedProducts);
            SelectedReturnedProducts = new ReadOnlyObservableCollection<ReturnedProductInfoViewModel>(_selectedReturnedProducts);

            // The command is enabled only while there are returnable products.
            SelectReturnedProductsCommand = new ActionCommand(() => ReturnedProducts.Any(), SelectReturnedProducts);
            RemoveReturnedProductCommand = new ActionCommand<ReturnedProductInfoViewModel>(o =>
            {
                // The quantity is zeroed before removal, because the selection is rebuilt from
                // items with a quantity above 0, and a removed item would otherwise come back.
                o.ReturnedQuantity = 0;
                _selectedReturnedProducts.Remove(o);
            });

            SelectReplaceProductsCommand = new ActionCommand(SelectReplacedProducts);
            RemoveReplacedProductCommand = new ActionCommand<ReplacedProductInfoViewModel>(o => _replacedProducts.Remove(o));
            SelectGuidersCommand = new ActionCommand(SelectGuiders);
        }

        /// <summary>
        /// 选中了要退的货号及退货数量
        /// </summary>
        public ReadOnlyObservableCollection<ReturnedProductInfoViewModel> SelectedReturnedProducts { get; private set; }

        /// <summary>
        /// 选择了要换的货号及数量
        /// </summary>
        public ReadOnlyObservableCollection<ReplacedProductInfoViewModel> ReplacedProducts { get; private set; }

        public ICommand SelectReturnedProductsCommand { get; private set; }

        /// <summary>
        /// 移除换货商品
        /// </summary>
        public ICommand RemoveReturnedProductCommand { get; private set; }

        /// <summary>
        /// 选换新商品
        /// </summary>
        public ICommand SelectReplaceProductsCommand { get; private set; }

        /// <summary>
        /// 移除
        /// </summary>
        public ICommand RemoveReplacedProductCommand { get; private set; }

        /// <summary>
        /// 打开选择导购
        /// </summary>
        public ICommand SelectGuidersCommand { get; private set; }

        /// <summary>
        /// 需补的差价
        /// </summary>
        public decimal NeedPayAmount
        {
            get { return _needPayAmount; }
            // The setter is private, and each assignment raises a change notification even when
            // the value stays the same.
            private set
            {
                _needPayAmount = value;
                RaiseNotifyPropertyChanged(nameof(NeedPayAmount));
            }
        }

        /// <summary>
        /// Nothing happens unless at least one returned item is selected. With no replacements
        /// chosen after the view closes, the base return operation runs, and true is returned in
        /// both cases.
        /// </summary>
        protected override bool ExecuteCore()
        {
            SelectReturnedProducts();

            if (!SelectedReturnedProducts.Any())
            {
                return false;
            }

            Controller.ShowReplaceProductView(this);

            if (!ReplacedProducts.Any())
            {
                base.ExecuteCore();
            }

            return true;
        }

        /// <summary>
        /// Raises the guider selection event with fresh arguments, and any handling is left to the
        /// event's subscribers.
        /// </summary>
        private void SelectGuiders()
        {
            var eventArgs = new SelectGuiderEventArgs();
            SelectGuiderEvent.Current.RaiseEvent(eventArgs);
        }

        /// <summary>
        /// Opens the product selector as a message-box dialog owned by the current window, with
        /// promotion combo search turned on.
        /// </summary>
        private void SelectReplacedProducts()
        {
            var productHandler = new ProductHandler();
            var requestArgs = new RequestProductSelectorEventArgs()
            {
                ProductSelectorDialogStyle = ProductSelectorDialogStyle.MessageBox,
                UseProductSelectorDialog = true,
                FunctionEntry = ProductSelectorFunctionEntry.Default,
                SearchPromotionComboEnabled = true,
                OwnerWindow = MessageController.OwnerWindow,
                Handler = productHandler
            };

            var requestEvent = new RequestProductSelectorEvent();
            requestEvent.RaiseEvent(requestArgs);
        }

        /// <summary>
        /// Saves each item's returned quantity before the dialog. If the dialog is confirmed, the
        /// selection is rebuilt from items with a quantity above 0, and if it is cancelled, the
        /// saved quantities are restored.
        /// </summary>
        private void SelectReturnedProducts()
        {
            var selectNumbers = new Dictionary<ReturnedProductInfoViewModel, decimal>();
            foreach (var item in ReturnedProducts)
            {
                // Items that appear more than once share one key, and the last quantity seen is
                // the one kept.
                if (!selectNumbers.ContainsKey(item))
                {
                    selectNumbers.Add(item, item.ReturnedQuantity);
                }
                else
                {
                    selectNumbers[item] = item.ReturnedQuantity;
                }
            }

            if (Controller.ShowSelectReturnProductDialog(this))
            {
                _selectedReturnedProducts.Clear();

                foreach (var item in ReturnedProducts)
                {
                    if (item.ReturnedQuantity > 0M)
                    {
                        _selectedReturnedProducts.Add(item);
                    }
                }
            }
            else
            {
                foreach (var item in selectNumbers)
                {
                    // For example, if an item saved at 2 is edited to 5 in the dialog and the
                    // dialog is then cancelled, it goes back to 2.
                    item.Key.ReturnedQuantity = item.Value;
                }
            }
        }
    }
}
