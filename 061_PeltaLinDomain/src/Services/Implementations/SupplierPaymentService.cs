/*
 * Fetches the supplier pay-method switches from the POS API and returns them through an out list
 * that is never null. A success status gives the reply's Data, or an empty list when Data is null.
 * Otherwise msg takes the reply's message, which is logged only when non-empty.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services.Implementations
{
    public class SupplierPaymentService : ISupplierPaymentService
    {
        public bool GetPayMethodSwitchs(out List<SupplierPayMethodSwitch> payMethodSwitches,out string msg)
        {
            payMethodSwitches = new List<SupplierPayMethodSwitch>();
            msg = string.Empty;
            var rtnvalue = false;
            try
            {
                var rtn = this.DoJavaApiRequest<
                    BaseApiModel, ApiResult<List<SupplierPayMethodSwitch>>>(
                   "/peltalin-api2/pos/v1/payMethod/queryProductReqeustTargetUserPayMethodSwitchs", new BaseApiModel(), 30000);
                // An exception thrown before the status is read leaves rtnvalue false, so the
                // method then returns false.
                rtnvalue = rtn.Status == ResponseStatus.Success;
                if (rtnvalue)
                {
                    payMethodSwitches = rtn.Data ?? new List<SupplierPayMethodSwitch>();
                }
                else
                {
                    msg = rtn.GetMessage();
                    if (!string.IsNullOrEmpty(msg))
                    {
                        LoggerFactory.GetLogger().Error(msg);
                    }
                }
            }
            catch (Exception exp)
            {
                // msg may still be empty when this logs, so the detail is in the exception object;
                // the caller receives msg as it stood.
                LoggerFactory.GetLogger().Error(msg, exp);
            }
            return rtnvalue;
        }
    }
}
