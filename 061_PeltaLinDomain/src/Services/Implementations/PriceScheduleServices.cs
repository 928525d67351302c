/*
 * Fetches price adjustment schedules from the Java API: a paged list, the detail lines of one
 * schedule, and detail rows matching a list query. Each method wraps its request in try/catch and
 * logs any ApiResult message or exception through the async error logger. It then returns whatever
 * list it obtained, starting from an empty one, so exceptions do not reach the caller.
 */
using System.Collections.Generic;
using System;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Domain.Services;
using System.Linq;


namespace PeltaLin.Domain.Services.Implementations
{/// <summary>
/// 调价单
/// </summary>
    public class PriceScheduleServices : IPriceScheduleServices, IBaseServices
    {

        public List<ProductPriceSchedule> QueryProductPriceSchedules(QueryProductPriceSchedulesRequest queryProductPriceSchedulesRequest, int pageNum, int pageSize, out int count)
        {
            // count stays 0 if the request or the unpacking throws, and the returned list then
            // stays empty.
            count = 0;
            var productpricescheduleInator = new List<ProductPriceSchedule>();

            try
            {
                var productpricescheduleResult = this.DoJavaApiRequest<QueryProductPriceSchedulesRequest, ApiResult<JavaPager<ProductPriceSchedule>>>("peltalin-api2/pos/v1/product/queryProductPriceSchedules", queryProductPriceSchedulesRequest);
                productpricescheduleInator = productpricescheduleResult.Result.result.ToList();

                var message = productpricescheduleResult.GetMessage();
                count = productpricescheduleResult.Result.totalSize;
                // A non-empty message is logged as an error, but the rows already read are still
                // returned.
                if (!string.IsNullOrEmpty(message))
                {
                    LoggerFactory.GetLogger().ErrorAsync(message);
                }
            }
            catch (Exception ex)
            {
                // ex.ToString() keeps the stack trace in the log, and the method still returns
                // normally.
                LoggerFactory.GetLogger().ErrorAsync("获取调价单列表出错：" + ex.ToString());
            }

            return productpricescheduleInator;
        }

        public List<ProductPriceScheduleDetail> QueryProductPriceScheduleDetail(QueryProductPriceScheduleDetailRequest queryProductPriceScheduleDetailRequest)
        {
            var productpricescheduleInator = new List<ProductPriceScheduleDetail>();

            try
            {
                var productpricescheduleDetailResult = this.DoJavaApiRequest<QueryProductPriceScheduleDetailRequest, QueryProductPriceScheduleDetailResponse>("peltalin-api2/pos/v1/product/queryProductPriceScheduleDetail", queryProductPriceScheduleDetailRequest);
                // The null-conditional yields null when data is absent, so this method can return
                // null instead of the initial empty list.
                productpricescheduleInator = productpricescheduleDetailResult.data?.adjustResults;

                var message = productpricescheduleDetailResult.GetMessage();
                if (!string.IsNullOrEmpty(message))
                {
                    LoggerFactory.GetLogger().ErrorAsync(message);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取调价单详情出错：" + ex.ToString());
            }

            return productpricescheduleInator;
        }

        /// <summary>
        /// Sends the same request type as the paged list query but reads a different response
        /// shape, taking its rows from data.result.
        /// </summary>
        public List<QueryProductPriceScheduleDetail> QueryProductPriceScheduleDetails(QueryProductPriceSchedulesRequest queryProductPriceSchedulesRequest)
        {
            var productpricescheduleInator = new List<QueryProductPriceScheduleDetail>();

            try
            {
                var productpricescheduleDetailsResult = this.DoJavaApiRequest<QueryProductPriceSchedulesRequest, QueryProductPriceScheduleDetailsResponse>("peltalin-api2/pos/v1/product/queryProductPriceScheduleDetails", queryProductPriceSchedulesRequest);
                // data is dereferenced directly here; if it is null, the exception is caught below
                // and the empty list is returned.
                productpricescheduleInator = productpricescheduleDetailsResult.data.result;

                var message = productpricescheduleDetailsResult.GetMessage();
                if (!string.IsNullOrEmpty(message))
                {
                    LoggerFactory.GetLogger().ErrorAsync(message);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取调价单详情出错：" + ex.ToString());
            }

            return productpricescheduleInator;
        }

    }
}
