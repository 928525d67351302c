/*
 * Drives a remark dialog that also lets the user tick which additional products the remark applies
 * to. The caller fills the option list with SetAdditionalProducts, which wraps each product in a
 * ProductOption whose IsSelected the view binds to. A select-all command toggles the ticks.
 * Confirm copies the ticked products into SelectedAdditionalProducts, and cancel clears every tick
 * and empties that list. Common remarks are the quick phrases of content type 1.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using System.Windows.Input;
using System;

namespace PeltaLin.ShoppingcartModule.Remark.ViewModels
{

    class AdditionalProductOrderRemarkViewModel : RemarkViewModel
    {
        /// <summary>
        /// Read-only wrapper over _additionalProducts, so bindings see every change while only
        /// SetAdditionalProducts can add or remove options.
        /// </summary>
        public ReadOnlyObservableCollection<ProductOption> AdditionalProducts { get; private set; }
        /// <summary>
        /// Stays null until OnConfirm or OnCancel has run.
        /// </summary>
        public IEnumerable<PeltaLin.Domain.Objects.Product> SelectedAdditionalProducts { get; private set; }

        public ICommand SelectAllProductsCommand { get; private set; }

        private readonly ObservableCollection<ProductOption> _additionalProducts = new ObservableCollection<ProductOption>();

        public AdditionalProductOrderRemarkViewModel(string remark)
            : base(remark, true)
        {
            this.AdditionalProducts = new ReadOnlyObservableCollection<ProductOption>(_additionalProducts);
            this.Title = "追加商品备注".Localize();

            this.SelectAllProductsCommand = new ActionCommand(() =>
            {
                // If any option is unticked, all become ticked, so 2 of 3 ticked gives all 3
                // ticked. All are cleared only when every option is already ticked, or when the
                // list is empty.
                if (this.AdditionalProducts.Any(o => !o.IsSelected))
                    this.AdditionalProducts.ForEach(o => o.IsSelected = true);
                else
                    this.AdditionalProducts.ForEach(o => o.IsSelected = false);
            });
        }

        public void SetAdditionalProducts(IEnumerable<PeltaLin.Domain.Objects.Product> products)
        {
            // Clearing first means a repeated call replaces the options instead of appending; a
            // null argument leaves the list empty.
            _additionalProducts.Clear();
            if (products == null)
                return;
            foreach (var product in products)
                _additionalProducts.Add(new ProductOption(product));
        }

        protected override IEnumerable<string> GetCommonRemarks()
        {
            var quickPhrases = ObjectsContainer.GetObject<IOrderNoteQuickPhrasesRepository>().GetOrderNoteQuickPhrasesByContentType(1);
            // A null result from the repository yields an empty list rather than null.
            return quickPhrases?.Select(o => o.Content) ?? new List<string>();
        }

        protected override void OnInit()
        {
        }

        protected override bool OnConfirm(out string msg)
        {
            msg = string.Empty;
            // ToList takes a snapshot, so ticks changed after confirming do not alter the result.
            this.SelectedAdditionalProducts = this.AdditionalProducts.Where(o => o.IsSelected).Select(o => o.Product).ToList();
            return true;
        }

        protected override bool OnCancel(out string msg)
        {
            msg = string.Empty;
            this.AdditionalProducts.ForEach(o => o.IsSelected = false);
            this.SelectedAdditionalProducts = new List<PeltaLin.Domain.Objects.Product>();
            return true;
        }
    }

    class ProductOption : Bindable
    {
        private string _name;
        internal PeltaLin.Domain.Objects.Product Product { get; private set; }
        public string Name
        {
            get { return _name; }
            private set
            {
                _name = value;
                this.RaiseNotifyPropertyChanged("Name");
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                this.RaiseNotifyPropertyChanged("IsSelected");
            }
        }

        public ProductOption(PeltaLin.Domain.Objects.Product product)
        {
            // The product is required because Name is read from it right away.
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            this.Product = product;
            this.Name = Product.name;
        }
    }
}
