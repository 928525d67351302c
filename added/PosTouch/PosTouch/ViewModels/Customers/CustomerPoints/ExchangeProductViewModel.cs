using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.Customers.CustomerPoints
{
    /// <summary>
    /// Exchanging member points for products (ExchangeProductPage): the store's point exchange products
    /// (CustomerPointExchangeProductManager), each with its product; Sort lists them by the points one unit takes.
    /// </summary>
    public class ExchangeProductViewModel : BaseWinFormViewModel<ExchangeProductViewModel>
    {
        private ObservableCollection<PointsExchangeProductViewModel> exchangeProducts;

        public ExchangeProductViewModel()
        {
            var productRepository = ObjectsContainer.GetObject<IProductRepository>();
            ExchangeProducts = new ObservableCollection<PointsExchangeProductViewModel>(
                CustomerPointExchangeProductManager.GetAllCustomerPointExchangeProduct()
                    .Select(o => new PointsExchangeProductViewModel(productRepository.GetProductByUId(o.productUid), o.pointExchangeOneProduct))
                    .Where(o => o.CurrentProduct != null));
        }

        public ObservableCollection<PointsExchangeProductViewModel> ExchangeProducts
        {
            get { return exchangeProducts; }
            set
            {
                exchangeProducts = value;
                NotifyPropertyChanged(o => o.ExchangeProducts);
            }
        }

        /// <summary>
        /// Lists the exchange products from the fewest points per unit up.
        /// </summary>
        public void Sort()
        {
            ExchangeProducts = new ObservableCollection<PointsExchangeProductViewModel>(ExchangeProducts.OrderBy(o => o.ExchangePoint));
        }
    }

    /// <summary>
    /// One product that member points buy, and the points one unit takes.
    /// </summary>
    public class PointsExchangeProductViewModel : BaseWinFormViewModel<PointsExchangeProductViewModel>
    {
        public PointsExchangeProductViewModel(Product product, decimal exchangePoint)
        {
            CurrentProduct = product;
            ExchangePoint = exchangePoint;
        }

        public Product CurrentProduct { get; private set; }

        public decimal ExchangePoint { get; private set; }
    }
}
