/*
 * Sends pack and manual-unpack requests to the Java product API and reports success as a boolean
 * along with the server message. The stocktaking variant posts to the same pack endpoint but
 * returns the whole response, so its caller must check Status itself.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Helpers;

namespace PeltaLin.Domain.Services.Implementations
{
    public class ProductPackService : IProductPackService, IBaseServices
    {
        public bool PackProduct(PackProductRequestModel packProductRequestModel, out string msg)
        {
            var result = this.DoJavaApiRequest<PackProductRequestModel, PackProductResponseModel>("peltalin-api2/pos/v1/product/packProduct", packProductRequestModel);
            // msg is filled from the result whether or not the call succeeded.
            msg = result.GetMessage();
            return result.Status == ResponseStatus.Success;
        }

        public bool UnpackManually(UnPackProductRequestModel unPackProductRequestModel, out string msg)
        {
            var result = this.DoJavaApiRequest<UnPackProductRequestModel, UnPackProductResponseModel>("peltalin-api2/pos/v1/product/unpackManually", unPackProductRequestModel);
            msg = result.GetMessage();
            return result.Status == ResponseStatus.Success;
        }

        public PackProductResponseModel PackProductFotStocktaking(PackProductRequestModel packProductRequestModel, out string msg)
        {
            var result = this.DoJavaApiRequest<PackProductRequestModel, PackProductResponseModel>("peltalin-api2/pos/v1/product/packProduct", packProductRequestModel);
            msg = result.GetMessage();
            return result;
        }
    }
}
