/*
 * Fetches the belonger info from the remote API once and keeps it in a static field that every
 * instance shares, so later calls return the cached object without a request. A failed status
 * leaves the cache empty, so the next call tries again. Exceptions are logged and give null.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure.Data.Log;
using System;

namespace PeltaLin.Domain.Services.Implementations
{
    public class BelongerInfoServices : IBelongerInfoServices, IBaseServices
    {
        private static BelongerInfo _BelongerInfo;
        public BelongerInfo GetBelongerInfo()
        {
            try
            {
                if (_BelongerInfo!=null)
                {
                    return _BelongerInfo;
                }
                else
                {
                    var model = new BaseApiModel();
                    var apiResult =
                        this.DoJavaApiRequest<BaseApiModel, ApiResult<BelongerInfo>>(
                        "/pos/v1/Store/GetBelongerInfo",
                        model);
                    // Only a successful status fills the cache. On failure the still-null field is
                    // returned as is.
                    if (apiResult.Status == ResponseStatus.Success)
                    {
                        _BelongerInfo = apiResult.Result;
                    }
                   return _BelongerInfo;
                }

            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return null;
            
        }
    }
}
