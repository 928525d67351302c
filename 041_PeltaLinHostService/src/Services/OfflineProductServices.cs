/*
 * Answers offline product stock queries by passing them to the IProductStockOccupationService
 * resolved from ObjectsContainer. It then returns that service's results in the shape the
 * ProductServices base contract uses.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.HostExtension;
using PeltaLin.Infrastructure;
using PosTouch;
using ProductStock = PeltaLin.Domain.Objects.ProductStock;

namespace PeltaLin.HostService.Services
{
    public class OfflineProductServices : ProductServices
    {
        public override List<ProductStock> QueryStockByProductUids(int userId,List<long> productUids)
        {
            // The service is resolved again on every call rather than held in a field, so whatever
            // implementation the container holds at that moment answers the query.
            var srv = ObjectsContainer.GetObject<IProductStockOccupationService>();
            var result= srv.QueryStockByProductUids(userId, productUids);
            return result;
        }

        public override bool QueryStockOccupation(int userId, string orderSN, List<long> productUIds, out QueryStockOccupationResponseModel responseData)
        {
            var msg = "";
            var srv = ObjectsContainer.GetObject<IProductStockOccupationService>();
            responseData =new QueryStockOccupationResponseModel();
            IEnumerable<ProductStockOccupation> productStockOccupationList = null;
            IEnumerable<ProductStockOccupationDetail> productStockOccupationDetailList = null;
            // The bool from the service becomes this method's result. Both out lists are copied
            // into responseData even when it reports false, so callers should check the result
            // before reading them.
            var result = srv.QueryStockOccupation(orderSN, productUIds, out productStockOccupationList, out productStockOccupationDetailList, out msg);
            responseData.productStockList = productStockOccupationList;
            responseData.productStockOccupationDetailList = productStockOccupationDetailList;

            return result;
        }
    }
}
