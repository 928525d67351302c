/*
 * Sends stock-related data to the host end. Send runs on a task from Task.Factory.StartNew and
 * dispatches on the sync type to one of two handlers. Each handler builds a request model and
 * passes it to BaseClientAction.Send with action code 5001 or 5002. When a send fails, the
 * returned message is shown in AppMessageBox. Null data, or a type without a case, yields false.
 */
using System;
using PeltaLin.Domain.Services;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.ChineseFoodPage.ClientAction
{
    public class StoreDeviceSyncService : IStoreDeviceSyncService
    {
        private const string HostDisableMessage = "主机服务尚未启动，请前往系统设置-副屏与主分机-主机服务，点击注册主机服务进行设置。";

        public Task<bool> Send(StoreDeviceSyncType type, object data, string orderSn = "")
        {
            return Task.Factory.StartNew(() =>
            {
                var result = false;

                if (data == null)
                {
                    return result;
                }

                switch (type)
                {
                    case StoreDeviceSyncType.ProductStockOccupation:
                        result = ProductStockOccupation(data);
                        break;
                    case StoreDeviceSyncType.ProductStockAndProductStockOccupationReplace:
                        result = ProductStockAndProductStockOccupationReplace(data, orderSn);
                        break;
                }

                return result;
            });
        }

        /// <summary>
        /// Expects a non-empty IEnumerable&lt;ProductStockOccupationDetail&gt;; any other input
        /// returns false without sending. It returns true once a send has been attempted, even if
        /// the send failed and its message was shown.
        /// </summary>
        private bool ProductStockOccupation(object data)
        {
            var result = false;

            var productStockOccupationDetailList = data as IEnumerable<ProductStockOccupationDetail>;
            
            if (productStockOccupationDetailList != null && productStockOccupationDetailList.Count() > 0)
            {
                //发送账单到主机端
                var request = new ProductStockOccupationRequestModel();
                request.ProductStockOccupationDetailList = productStockOccupationDetailList;
                // The request's order number is taken from the first detail only.
                request.OrderSn = productStockOccupationDetailList.ToList()[0].OrderSn;
                request.UserId = Convert.ToInt32(SecurityContext.Account.UserId);

                string msg;
                if (!BaseClientAction.Send(5001, request, out msg))
                {
                    AppMessageBox.Show(msg, System.Windows.Forms.FormStartPosition.CenterScreen);
                }

                result = true;
            }
            
            return result;
        }

        /// <summary>
        /// Expects product ids. It returns false only when ExtensionClient is set and the send
        /// fails. A wrong type, an empty list or a missing ExtensionClient all return true without
        /// sending.
        /// </summary>
        private bool ProductStockAndProductStockOccupationReplace(object data, string orderSn)
        {
            var productIds = data as IEnumerable<long>;
            if (productIds != null && productIds.Count() > 0)
            {
                // Duplicates are dropped before sending, so ids 3, 3, 5 go out as 3 and 5.
                productIds = productIds.Distinct();

                var request = new ProductStockRequestModel() { ProductUids = productIds.ToList(), OrderSn = orderSn };
                request.ProductUids = productIds.ToList();

                if (ChineseFoodSpaceManageViewModel.ExtensionClient != null)
                {
                    string msg;

                    // Passed with the request so the send does not set a loading state.
                    var callBackData = new PeltaLin.HostExtension.Communication.Entity.ActionRequestCallbackData() { IsSetLoadingState = false };

                    if (BaseClientAction.Send(5002, request, out msg, callBackData))
                    {
                        return true;
                    }
                    else
                    {
                        AppMessageBox.Show(msg, System.Windows.Forms.FormStartPosition.CenterScreen);
                        return false;
                    }

                    
                }
                    
            }
            return true;
        }
    }
}
