/*
 * Wraps a product, or a promotion combo group, as a selector node that can hold an optional
 * ProductRapiCashier record. Both classes copy that record's Sort into a bindable Sort property
 * that raises change notifications.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.ProductModule.ViewModels.PeggingProductSelector
{
    public class PeggingProductNodeViewModel : ProductNodeViewModel, IPeggingProductItem
    {
        protected ProductRapiCashier _productRapiCashier;
        protected PassProductPromotion _passProductPromotion;

        public PeggingProductNodeViewModel(ProductRapiCashier productRapiCashier, PassProductPromotion passProductPromotion, Product product, ProductSelector productSelector)
            : base(product, productSelector)
        {
            // With no cashier record, the field stays null and Sort keeps its default of 0.
            if (null != productRapiCashier)
            {
                _productRapiCashier = productRapiCashier;
                // A null Sort on the record becomes 0.
                Sort = productRapiCashier.Sort ?? 0;
            }
            if (null != passProductPromotion)
            {
                // A non-null promotion marks the node as a promotion product and keeps the
                // promotion, even when no cashier record is given.
                ProductType = ProductType.PromotionProduct;
                _passProductPromotion = passProductPromotion;
            }
        }

        public ProductRapiCashier ProductRapiCashier
        {
            get { return _productRapiCashier; }
        }

        public int Sort
        {
            get { return sort; }
            // The constructor assigns Sort through this setter, so a change notification is raised
            // during construction as well.
            set
            {
                sort = value;
                RaiseNotifyPropertyChanged("Sort");
            }
        }
        private int sort;
    }

    public class PeggingPromotionComboGroupNodeViewModel : PromotionComboGroupNodeViewModel, IPeggingProductItem
    {
        protected ProductRapiCashier _productRapiCashier;

        public PeggingPromotionComboGroupNodeViewModel(ProductRapiCashier productRapiCashier, PromotionComboGroup group, ProductSelector productSelector)
            : base(group, productSelector)
        {
            if (null != productRapiCashier)
            {
                _productRapiCashier = productRapiCashier;
                Sort = productRapiCashier.Sort ?? 0;
            }
        }

        public ProductRapiCashier ProductRapiCashier
        {
            get { return _productRapiCashier; }
        }

        public int Sort
        {
            get { return sort; }
            set
            {
                sort = value;
                RaiseNotifyPropertyChanged("Sort");
            }
        }
        private int sort;
    }
}
