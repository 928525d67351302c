/*
 * Sends split requests and split-log queries to the backend through DoJavaApiRequest. Results come
 * back as a bool or a list, with the response message in msg when the status is not OK.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using System;
using System.Collections.Generic;

namespace Peltalin.ProductSeparableModule.ViewModels
{
    internal class ProductSeperateServices : IProductSeperateServices, IBaseServices
    {
        //分割商品
        public bool SeperateProduct(SeperateProductDto seperateProductDto, out string msg)
        {
            msg = string.Empty;
            var requestModel = new SeperateProductRequestModel();
            requestModel.dto = seperateProductDto;

            // The DTO is wrapped in SeperateProductRequestModel, and 30000 is passed as the
            // timeout argument; any status other than OK returns false with the response message.
            ApiResult response = this.DoJavaApiRequest<SeperateProductRequestModel, ApiResult>("/peltalin-api2/pos/v1/productSeparate/seperateProduct", requestModel, 30000);
            if (response.Status != ResponseStatus.OK)
            {
                msg = response.GetMessage();
                return false;
            }
            return true;
        }

        //查询商品分割记录
        public List<QueryProductSeparateItem> QueryProductSeparateLogs(List<string> productList, int currentPage,int pageSize, out string msg)
        {
            msg = string.Empty;
            var requestModel = new QueryProductSeparateLogsRequestModel();
            requestModel.productUids = productList;
            requestModel.currentPage = currentPage;
            requestModel.pageSize = pageSize;
            // The query window is fixed to the last month up to now, and the paging values are
            // passed on as given.
            requestModel.startTime = DateTime.Now.AddMonths(-1);
            requestModel.endTime = DateTime.Now;
            var response = this.DoJavaApiRequest<QueryProductSeparateLogsRequestModel, ApiResult<QueryProductSeparateLogsResponseModel>>("/peltalin-api2/pos/v1/productSeparate/queryProductSeparateLogs", requestModel, 30000);

            if (response.Status != ResponseStatus.OK)
            {
                msg = response.GetMessage();
            }
            else
            {
                if (response.Data != null && response.Data.result!=null)
                {
                    return response.Data.result;
                }
            }
            // null comes back both for a failed status, with msg set, and for an OK response
            // without data, with msg left empty.
            return null;
        }
    }
}
