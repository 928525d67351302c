/*
 * Tiles of the pinned-products editor for single products and combo groups. A click on a tile's
 * info area or its image goes to one handler. A tile that already holds a quick-cashier record
 * asks the editor to edit its sort. A tile without one asks the editor to pin it: a product by its
 * uid with the group slot 0, a group by its uid with the product slot 0. SetProductRapiCashier
 * gives a searched tile its record afterwards, so its next click takes the sort path.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.ProductModule.ViewModels.PeggingProductSelector
{
    /// <summary>
    /// A product tile of the pinned-products editor: a pinned tile opens its sort page, an unpinned
    /// (searched) tile is pinned.
    /// </summary>
    public class PeggingProductEditorNodeViewModel : PeggingProductNodeViewModel
    {
        /// <summary>
        /// Receives every click of this tile; when it is null, clicks do nothing.
        /// </summary>
        private readonly PeggingProductEditorViewModel editor;

        public PeggingProductEditorNodeViewModel(PeggingProductEditorViewModel editor, ProductRapiCashier productRapiCashier, PassProductPromotion passProductPromotion, Product product, ProductSelector productSelector)
            : base(productRapiCashier, passProductPromotion, product, productSelector)
        {
            this.editor = editor;
        }

        /// <summary>
        /// A tile with no pass promotion; it passes null to the full constructor.
        /// </summary>
        public PeggingProductEditorNodeViewModel(PeggingProductEditorViewModel editor, ProductRapiCashier productRapiCashier, Product product, ProductSelector productSelector)
            : this(editor, productRapiCashier, null, product, productSelector)
        {
        }

        /// <summary>
        /// Marks a searched tile as pinned (its quick-cashier record and pass promotion).
        /// </summary>
        public void SetProductRapiCashier(ProductRapiCashier productRapiCashier, PassProductPromotion passProductPromotion)
        {
            _productRapiCashier = productRapiCashier;
            // Sort follows the record, so a null record resets Sort to 0.
            Sort = productRapiCashier?.Sort ?? 0;
            // A null promotion leaves the earlier _passProductPromotion and ProductType as they
            // were.
            if (passProductPromotion != null)
            {
                _passProductPromotion = passProductPromotion;
                ProductType = ProductType.PromotionProduct;
            }
            // Raised after the fields are set, so readers of ProductRapiCashier also see the new
            // Sort.
            RaiseNotifyPropertyChanged("ProductRapiCashier");
        }

        protected override void OnProductInfoClick(object state)
        {
            if (editor == null) return;
            // The record picks the path: pinned tiles open sort editing, and searched tiles are
            // pinned.
            if (ProductRapiCashier != null)
            {
                editor.EditSort(this);
            }
            else
            {
                // Pins by product uid with 0 in the group slot, the mirror of the group tile's
                // Pin(0, Group.uid).
                editor.Pin(ProductUid, 0);
            }
        }

        protected override void OnImageEntryClick(object state)
        {
            // Image clicks follow the same pin-or-sort rule as info clicks.
            OnProductInfoClick(state);
        }
    }

    /// <summary>
    /// A combo group tile of the pinned-products editor, with the same pick rule as the product tile.
    /// </summary>
    public class PeggingPromotionComboGroupEditorNodeViewModel : PeggingPromotionComboGroupNodeViewModel
    {
        private readonly PeggingProductEditorViewModel editor;

        public PeggingPromotionComboGroupEditorNodeViewModel(PeggingProductEditorViewModel editor, ProductRapiCashier productRapiCashier, PromotionComboGroup group, ProductSelector productSelector)
            : base(productRapiCashier, group, productSelector)
        {
            this.editor = editor;
        }

        public PeggingPromotionComboGroupEditorNodeViewModel(PeggingProductEditorViewModel editor, PromotionComboGroup group, ProductSelector productSelector)
            : this(editor, null, group, productSelector)
        {
        }

        /// <summary>
        /// Takes no promotion, unlike the product tile; only the record and Sort change.
        /// </summary>
        public void SetProductRapiCashier(ProductRapiCashier productRapiCashier)
        {
            _productRapiCashier = productRapiCashier;
            Sort = productRapiCashier?.Sort ?? 0;
            RaiseNotifyPropertyChanged("ProductRapiCashier");
        }

        protected override void OnProductInfoClick(object state)
        {
            // Without a Group there is no uid to pin or sort, so the click is dropped.
            if (editor == null || Group == null) return;
            if (ProductRapiCashier != null)
            {
                editor.EditSort(this);
            }
            else
            {
                editor.Pin(0, Group.uid);
            }
        }

        protected override void OnImageEntryClick(object state)
        {
            OnProductInfoClick(state);
        }
    }
}
