/*
 * Sends product-split requests and split-log queries to the server API, wrapping each argument in
 * a request model and turning the returned status into a bool or list plus a message. Neither
 * method throws on a non-success status; callers read msg instead.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using System;
using System.Collections.Generic;

namespace Peltalin.ProductSeparableModule.ViewModels
{
    class ProductSeperateServices : IProductSeperateServices
    {
        public bool SeperateProduct(SeperateProductDto seperateProductDto, out string msg)
        {
            msg = string.Empty;

            var requestModel = new SeperateProductRequestModel
            {
                dto = seperateProductDto
            };

            // A non-success status fills msg from the result and returns false, while success
            // returns true with msg left empty.
            var apiRes = ((IBaseServices) this).DoJavaApiRequest<SeperateProductRequestModel, ApiResult>("/peltalin-api2/pos/v1/productSeparate/seperateProduct", requestModel, 30000);
            if (apiRes.Status != ResponseStatus.Success)
            {
                msg = apiRes.GetMessage();

                return false;
            }

            return true;
        }

        public List<QueryProductSeparateItem> QueryProductSeparateLogs(List<string> productList, int currentPage, int pageSize, out string msg)
        {
            msg = string.Empty;

            // The time window is always the last month up to now in local time, and AddMonths
            // clamps the day, so a call on the 31st starts on the last day of a shorter previous
            // month.
            var requestModel = new QueryProductSeparateLogsRequestModel
            {
                productUids = productList
                , currentPage = currentPage
                , pageSize = pageSize
                , startTime = DateTime.Now.AddMonths(-1)
                , endTime = DateTime.Now
            };

            var apiRes = ((IBaseServices) this).DoJavaApiRequest<QueryProductSeparateLogsRequestModel, ApiResult<QueryProductSeparateLogsResponseModel>>("/peltalin-api2/pos/v1/productSeparate/queryProductSeparateLogs", requestModel, 30000);
            if (apiRes.Status != ResponseStatus.Success)
            {
                msg = apiRes.GetMessage();
            }
            else
            {
                if (apiRes.Data != null)
                {
                    if (apiRes.Data.result != null)
                    {
                        return apiRes.Data.result;
                    }
                }
            }

            // Null comes back both on failure, with msg set, and on success with no data or no
            // result, with msg empty, so callers tell these cases apart by msg.
            return null;
        }
    }
}
