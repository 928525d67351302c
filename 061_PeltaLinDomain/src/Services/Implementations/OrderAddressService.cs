/*
 * Calls the order API's mailing endpoints to list addresses, confirm mailing, cancel delivery and
 * delete addresses. Each method sends one DoOrderApiRequest with a fixed 30000 argument and
 * reports success as a bool. On failure msg gets the GetMessage text, and on success it is an
 * empty string. None of the methods catches exceptions, so errors from the request helper reach
 * the caller unlogged.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System.Collections.Generic;
using System;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 快递服务
    /// </summary>
    public class OrderAddressService : IBaseServices, IOrderAddressService
    {
        public bool GetOrderAddressList(DateTime startDate, DateTime endDate, OrderAddressStatus? orderStatus, string keyword, out IEnumerable<OrderAddress> orderAddresses, out string msg)
        {
            // orderStatus and keyword are copied into the request as given, including null.
            var getDeviceRequestModel = new GetAddressListRequestModel
            {
                status = orderStatus,
                startTime = startDate,
                search = keyword,
                endTime = endDate
            };

            var apiResult = this.DoOrderApiRequest<GetAddressListRequestModel, ApiResult<IEnumerable<OrderAddress>>>("/zdwlapi/mailing/getAddressList", getDeviceRequestModel, 30000);
            if (apiResult.Status != ResponseStatus.Success)
            {
                // On failure orderAddresses is null, not empty; on success it is whatever Result
                // holds, which can also be null.
                orderAddresses = null;
                msg = apiResult.GetMessage();
                return false;
            }
            msg = string.Empty;
            orderAddresses = apiResult.Result;
            return true;
        }

        public bool SureMailing(SureMailingRequestModel sureMailingRequestModel, out string msg)
        {
            var apiResult = this.DoOrderApiRequest<SureMailingRequestModel, ApiResult>("/zdwlapi/mailing/sureMailing", sureMailingRequestModel, 30000);
            if (apiResult.Status != ResponseStatus.Success)
            {
                msg = apiResult.GetMessage();
                return false;
            }
            msg = string.Empty;
            return true;
        }

        public bool Cancel(string ticketSN, IEnumerable<long> addressUids, out string msg)
        {
            // ticketSN and the address uids go into the request as given; a null or empty uid list
            // is sent without checking.
            CancelMailingRequestModel cancelRequestModel = new CancelMailingRequestModel();
            cancelRequestModel.ticketSN = ticketSN;
            cancelRequestModel.uids = addressUids;

            var apiResult = this.DoOrderApiRequest<CancelMailingRequestModel, ApiResult>("/zdwlapi/mailing/cancelDelivery", cancelRequestModel, 30000);
            if (apiResult.Status != ResponseStatus.Success)
            {
                msg = apiResult.GetMessage();
                return false;
            }
            msg = string.Empty;
            return true;
        }

        public bool DelMailingAddressList(string ticketSN, IEnumerable<long> addressUids, out string msg)
        {
            // Same request shape as Cancel, sent to the delete endpoint instead.
            DelMailingRequestModel delMailingRequestModel = new DelMailingRequestModel();
            delMailingRequestModel.ticketSN = ticketSN;
            delMailingRequestModel.uids = addressUids;

            var apiResult = this.DoOrderApiRequest<DelMailingRequestModel, ApiResult>("/zdwlapi/mailing/delAddressList", delMailingRequestModel, 30000);
            if (apiResult.Status != ResponseStatus.Success)
            {
                msg = apiResult.GetMessage();
                return false;
            }
            msg = string.Empty;
            return true;
        }
    }
}
