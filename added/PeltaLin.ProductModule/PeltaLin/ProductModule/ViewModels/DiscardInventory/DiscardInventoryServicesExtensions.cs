using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch;
using DiscardInventoryRequestModel = PeltaLin.Domain.Objects.DiscardInventoryRequestModel;

namespace PeltaLin.ProductModule.ViewModels.DiscardInventory
{
    /// <summary>
    /// The discard-history calls the Domain's IDiscardInventoryServices lacks, sent through the
    /// services' own store-API client (DoJavaApiRequest), like its QueryDiscardInventories.
    /// Only the add call has a server path in the parts (APIMethor.METHOR_DISCARDINVENTORY_N);
    /// the update, cancel, reverse and by-id calls have none, so they send nothing and report
    /// the failure (false with a message, or a response in state Fail).
    /// </summary>
    internal static class DiscardInventoryServicesExtensions
    {
        private const string NoServerPath = "服务端未提供该报损接口";

        /// <summary>Files a write-off record; true when the server accepted it, else msg says why.</summary>
        public static bool AddDiscardInventory(this IDiscardInventoryServices services, DiscardInventoryRequestModel request, ref string msg)
        {
            try
            {
                var result = services.DoJavaApiRequest<DiscardInventoryRequestModel, ApiResult>(APIMethor.METHOR_DISCARDINVENTORY_N, request);
                if (result != null && result.Status == ResponseStatus.Success)
                    return true;
                msg = result == null ? string.Empty : result.GetMessage();
                LoggerFactory.GetLogger().ErrorAsync("提交报损记录失败" + msg);
            }
            catch (Exception parEx)
            {
                msg = parEx.Message;
                LoggerFactory.GetLogger().ErrorAsync("提交报损记录失败" + parEx.ToString());
            }
            return false;
        }

        public static bool UpdateDiscardInventories(this IDiscardInventoryServices services, UpdateDiscardRequestModel request, ref string msg)
        {
            return Unavailable("更新报损记录失败", ref msg);
        }

        public static bool CancelDiscardInventory(this IDiscardInventoryServices services, CancelDiscardRequestModel request, ref string msg)
        {
            return Unavailable("撤销报损记录失败", ref msg);
        }

        public static bool ReverseDiscardInventory(this IDiscardInventoryServices services, ReverseDiscardRequestModel request, ref string msg)
        {
            return Unavailable("冲销报损记录失败", ref msg);
        }

        public static QueryDiscardInventoryByIdResponseModel QueryDiscardInventoryById(this IDiscardInventoryServices services, QueryDiscardInventoryByIdRequestModel request)
        {
            string msg = string.Empty;
            Unavailable("查询报损记录失败", ref msg);
            return new QueryDiscardInventoryByIdResponseModel { Status = ResponseStatus.Fail, Msg = msg };
        }

        private static bool Unavailable(string failure, ref string msg)
        {
            msg = NoServerPath.Localize();
            LoggerFactory.GetLogger().ErrorAsync(failure + msg);
            return false;
        }
    }
}
