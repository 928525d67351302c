using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// The discount-code cloud tasks of the shop back end (折码任务). The store-API paths of the task
    /// pages and of the print-state report are held in no part (RemoteServicePaths has none of
    /// them), so no request is sent: each call checks its request and answers that the task
    /// service is not available, which the task pages show as their message.
    /// </summary>
    public class DiscountCodeTaskServices : IDiscountCodeTaskServices
    {
        /// <summary>The message of every call: the back end's task API is not known here.</summary>
        internal const string ServiceUnavailableMessage = "折码任务服务不可用";

        public DiscountCodeTaskPageResult QueryTaskPage(DiscountCodeTaskPageRequestModel requestModel, out string msg)
        {
            return Unavailable<DiscountCodeTaskPageResult>(requestModel, "QueryTaskPage", out msg);
        }

        public DiscountCodeTaskProductPageResult QueryTaskProductPage(DiscountCodeTaskProductPageRequestModel requestModel, out string msg)
        {
            return Unavailable<DiscountCodeTaskProductPageResult>(requestModel, "QueryTaskProductPage", out msg);
        }

        public bool UpdatePrintState(DiscountCodeUpdatePrintStateRequestModel requestModel, out string msg)
        {
            return Unavailable<object>(requestModel, "UpdatePrintState", out msg) != null;
        }

        private static T Unavailable<T>(object requestModel, string call, out string msg) where T : class
        {
            if (requestModel == null)
                throw new ArgumentNullException(nameof(requestModel));
            msg = ServiceUnavailableMessage;
            LoggerFactory.GetLogger().InfoAsync("DiscountCodeTaskServices." + call + ": " + msg);
            return null;
        }
    }
}
