using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.ProductModule.Models;
using PosTouch;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeltaLin.ProductModule.ViewModels.ProductStockOccupation
{
    /// <summary>
    /// Looks up stock reservations for the searched products and lists each change together with
    /// the reserved quantity.
    /// </summary>
    class ProductStockOccupationViewModel : Bindable
    {
        private ObservableCollection<ProductStockOccupationItemViewModel> currentProductList;

        public ProductStockOccupationViewModel()
        {
            this.SearchProductPageViewModel = new SearchProductPageViewModel(new SearchProductF5Param());

            this.SearchCommand = new ActionCommand(this.Search);
        }

        public SearchProductPageViewModel SearchProductPageViewModel { get; set; }

        public ObservableCollection<ProductStockOccupationItemViewModel> CurrentProductList
        {
            get => currentProductList; set
            {
                currentProductList = value;
                RaiseNotifyPropertyChanged("CurrentProductList");
            }
        }

        private void Search()
        {
            // The product search runs first because the reservation query uses its result list.
            this.SearchProductPageViewModel?.SearchCommand?.Execute(null);

            LoadStockOccupations();
        }

        private void LoadStockOccupations()
        {
            IEnumerable<ProductStockOccupationDetail> stockOccupationDetails = null;
            IEnumerable<Domain.Objects.ProductStockOccupation> stockOccupations = null;
            string occupiedList = string.Empty;
            // With no products found, the previous rows are left as they are and not cleared.
            if (!(SearchProductPageViewModel?.CurrentProductList?.Any()).GetValueOrDefault())
            {
                return;
            }

            var service = Core.InstanceFactory.Current.GetInstance<IProductStockOccupationService>();
            service.QueryStockOccupation(SearchProductPageViewModel.CurrentProductList.Select(o => o.UId).ToList(), out stockOccupationDetails, out stockOccupations, out occupiedList);

            // The list is replaced before the checks below, so an empty result clears the previous
            // rows.
            CurrentProductList = new ObservableCollection<ProductStockOccupationItemViewModel>();

            if (!(stockOccupations?.Any()).GetValueOrDefault())
            {
                return;
            }

            if (!(stockOccupationDetails?.Any()).GetValueOrDefault())
            {
                return;
            }

            foreach (var stock in stockOccupations)
            {
                // Each row shows the running reserved quantity from before its own change undone.
                // Walking newest first from the current total, a reservation is subtracted and a
                // release added back. Example: total 10, newest reserve 3 shows 10, next row shows
                // 7.
                decimal updateOccupiedQuantity = stock.occupiedQuantity;
                var productStockOccupationDetails = stockOccupationDetails.Where(o => o.ProductUid == stock.productUid).OrderByDescending(o => o.CreateDatetime);
                if (productStockOccupationDetails != null && productStockOccupationDetails.Any())
                {
                    foreach (var item in productStockOccupationDetails)
                    {
                        ProductStockOccupationItemViewModel vm = new ProductStockOccupationItemViewModel(item.OperationType, item.OrderType);
                        vm.OccupiedQuantity = updateOccupiedQuantity;
                        if (item.OperationType == 0)
                        {
                            updateOccupiedQuantity -= item.StockChangeNum;
                        }
                        else
                        {
                            updateOccupiedQuantity += item.StockChangeNum;
                        }


                        // A row's product is matched by uid from the search results and is null
                        // when there is no match.
                        vm.Product = SearchProductPageViewModel.CurrentProductList.FirstOrDefault(o => o.UId == item.ProductUid);
                        vm.OrderSn = item?.OrderSn;
                        vm.CreateDatetime = item.CreateDatetime;
                        vm.StockChangeNum = item.StockChangeNum;

                        CurrentProductList.Add(vm);
                    }
                }
            }
        }

        public IViewCommand SearchCommand { get; }
    }
}
