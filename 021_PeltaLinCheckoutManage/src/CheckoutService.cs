/*
 * Runs a discount calculation for a checkout request and wraps the result in a response model. The
 * synchronous and task-based entry points both go through one private routine. That routine
 * serializes work per request through a lock on its asyncState, holds the promotion cache read
 * lock during calculation, and times the work with report counters. A missing discount context or
 * a StopCalculateException gives null instead of a response.
 */
using PosCheckout;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services.Implementations;
using System;
using System.Threading.Tasks;
using PeltaLin.Infrastructure.Data.Log;
using cn.dalrerio.peltalin.checkout.vo;
using cn.dalrerio.peltalin.checkout.discount;

namespace PeltaLin.CheckoutManage
{
    public class CheckoutService
    {
        private CheckoutResponseModel InternalCheckout(CheckoutRequestModel requestModel)
        {
            CheckoutResponseModel responseModel;
            try
            {
                // Calls that share one asyncState object run one at a time, and the counter, the
                // cache lock and the connection are all taken inside this lock.
                lock (requestModel.asyncState)
                {
                    using (MultipleDataReportCounter counter = new MultipleDataReportCounter())
                    {
                        // A cart whose item list exists but is empty is still calculated, but its
                        // timings are not reported; a null cart or a null item list keeps
                        // reporting on.
                        if (requestModel.Shoppingcart != null && requestModel.Shoppingcart.Items != null && requestModel.Shoppingcart.Items.Count == 0)
                        {
                            counter.disableReport = true;
                        }
                        counter.Start(new DataReportKey[] { DataReportKey.RK_CALC_DISCOUNT_COST, DataReportKey.TRADE_REQUEST });
                        counter.ToLocal(new DataReportKey[] { DataReportKey.RK_CALC_DISCOUNT_COST, DataReportKey.TRADE_REQUEST });
                        try
                        {

                            PromotionCache.EnterReadLock();//拿到促销缓存计算锁
                            DiscountContext context3 = requestModel.DiscountContext;
                            if (context3 == null)
                            {
                                // Returning here still passes through the finally below, so the
                                // promotion cache read lock is released.
                                return null;
                            }
                            using (DBThreadConnection coon = DBThreadConnection.GetThreadConnection(Databases.Main, 1000))
                            {
                                DiscountResult rs = DiscountService.Instance.calculateDiscount(context3);

                                // The discount timing stops right after the calculation, while the
                                // trade timing also covers building the response.
                                counter.Stop(new DataReportKey[] { DataReportKey.RK_CALC_DISCOUNT_COST });
                                responseModel = new CheckoutResponseModel(requestModel, rs);

                                counter.Stop(new DataReportKey[] { DataReportKey.TRADE_REQUEST });

                                return responseModel;
                            }
                        }
                        finally
                        {
                            PromotionCache.ExitReadLock();//归还促销缓存计算锁
                        }
                    }
                }
            }
            catch (StopCalculateException)
            {
                return null;
            }
        }

        private CheckoutResponseModel CheckoutAsyncCallMethod(Object data)
        {
            CheckoutAsyncData d = data as CheckoutAsyncData;
            return InternalCheckout(d.CheckoutRequestModel);
        }

        public CheckoutResponseModel Checkout(CheckoutRequestModel requestModel)
        {
            try
            {
                // StopCalculateException is already turned into null inside; any other exception
                // is logged here and also becomes null, so callers see one failure value.
                return InternalCheckout(requestModel);
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("未能正常获取促销结果！", e);
                return null;
            }
        }
        public Task<CheckoutResponseModel> CheckoutAsync(CheckoutRequestModel requestModel)
        {
            CheckoutAsyncData data = new CheckoutAsyncData(requestModel);
            requestModel.Abort();
            // Unlike Checkout, this does not log exceptions other than StopCalculateException;
            // they fault the returned task instead.
            return Task.Factory.StartNew<CheckoutResponseModel>(CheckoutAsyncCallMethod, data);

        }
    }
}
