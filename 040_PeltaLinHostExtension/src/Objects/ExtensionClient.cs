/*
 * Connects one user and device to the host through a HostClient and mirrors the host's
 * notifications into local state. The constructor initialises the client, registers every server
 * address with the same port, and subscribes to status and notify events; Start then begins
 * connecting. HostClient_NotifyHandler dispatches on the notification type. Type 3 runs locally
 * the action carried in the request callback data when the code is 0. Type 2 applies a batch of
 * actions from other devices, and type 1 stores the initial scene of table statuses and pending
 * orders. Results reach listeners through ActionCallBack as NotifyInformation objects.
 */
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Communication.Extension;
using PeltaLin.HostExtension.Objects;
using System;
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    public partial class ExtensionClient
    {
        private ActionFactory actionFactory;
        /// <summary>
        /// Passed as the acting user to every action executed from a notification.
        /// </summary>
        private int userId;
        /// <summary>
        /// Compared with each incoming item's FromDeviceId so this device skips actions it sent
        /// itself.
        /// </summary>
        private string deviceId;

        public ExtensionClient(int userId, string account, int version, string deviceId, string token, string rsakey, IEnumerable<string> ipAddressList, int hostPort, StatusUpdateHandler statusUpdateHandler, HostClient hostClient = null)
        {
            this.userId = userId;
            this.deviceId = deviceId;
            // Without an explicit HostClient the one from HostClient.GetInstance() is used; Init
            // runs before servers are added and before connecting starts.
            if (hostClient == null)
            {
                Client = HostClient.GetInstance();
            }
            else
            {
                Client = hostClient;
            }

            Client.Init(account, version, 1, deviceId, token, rsakey);
            foreach (var item in ipAddressList)
            {
                Client.AddServer(item, hostPort);
            }

            // Handlers are attached with +=, so building several clients over the same HostClient
            // subscribes each of them.
            Client.StatusUpdateHandler += statusUpdateHandler;
            Client.NotifyHandler += HostClient_NotifyHandler;
            actionFactory = new ActionFactory();
        }

        public bool SendActionRequest(int actionType, object actionObj, ActionRequestCallbackData callbackParam, out string msg)
        {
            // Client is a public settable property, so it is checked here; the failure message
            // says the connection is not yet initialised.
            if (Client == null)
            {
                msg = "连接尚未初始化！";
                return false;
            }

            return Client.SendActionRequest(actionType, actionObj, callbackParam, out msg);
        }

        public HostClient Client { get; set; }

        public Action<NotifyInformation> ActionCallBack { get; set; }

        public void Start()
        {
            Client.BeginConnect();
        }

        protected virtual void HostClient_NotifyHandler(int notifyType, int code, object data, object callbackParam)
        {
            // A code of -999 is dropped before any type handling, so no callback is raised for it.
            if (code == -999)
            {
                return;
            }

            switch (notifyType)
            {
                case 3:
                    if (code == 0)
                    {
                        // Only a zero code with an ActionRequestCallbackData holding a non-null
                        // action leads to local execution.
                        if (callbackParam is ActionRequestCallbackData actionRequestCallbackData && actionRequestCallbackData.ActionRequest?.Action != null)
                        {
                            var actionItem = actionRequestCallbackData.ActionRequest.Action;
                            var action = actionFactory.Create(actionItem.ActionType);
                            if (action != null)
                            {
                                // The notification is raised from the action's completion callback
                                // with its state as ActionData. The return keeps the generic
                                // notice below from being sent as well.
                                action.Execute(userId, actionItem, (Action<object>)((state) =>
                                {
                                    var notifyInformation = new NotifyInformation()
                                    {
                                        notifyType = notifyType,
                                        code = code,
                                        data = data,
                                        ActionData = state,
                                        ActionItem = actionItem,
                                        callbackParam = callbackParam
                                    };
                                    ActionCallBack?.Invoke(notifyInformation);
                                }));
                                return;
                            }
                        }
                    }

                    // Reached for nonzero codes, other callback data, or an action type the
                    // factory does not know; listeners get the raw notification without
                    // ActionData.
                    ActionCallBack?.Invoke(new NotifyInformation()
                    {
                        notifyType = notifyType,
                        code = code,
                        data = data,
                        callbackParam = callbackParam
                    });
                    return;
                case 2:
                    // data is expected to be a List<ActionItem>; for any other value the as-cast
                    // yields null and the loop below has nothing valid to iterate.
                    var dataList = data as List<ActionItem>;

                    foreach (var item in dataList)
                    {

                        if (item == null)
                        {
                            continue;
                        }

                        // Items that came from this device are skipped, as are null items and
                        // action types the factory cannot create.
                        if (item.FromDeviceId == deviceId)
                        {
                            continue;
                        }

                        var action = actionFactory.Create(item.ActionType);
                        if (action == null)
                        {
                            continue;
                        }

                        // Each executed item produces its own notification carrying that item and
                        // the state its action reports.
                        action.Execute(userId, item, (Action<object>)((state) =>
                        {
                            ActionCallBack?.Invoke(new NotifyInformation()
                            {
                                notifyType = notifyType,
                                code = code,
                                data = data,
                                ActionData = state,
                                ActionItem = item,
                                callbackParam = callbackParam
                            });

                        }));
                    }
                    return;
                case 1:
                    var initSceneResponseModel = data as InitSceneResponseModel;
                    // Any other payload ends handling silently, with no callback.
                    if (initSceneResponseModel == null) return;

                    TableStatusService tableStatusSvc = new TableStatusService();
                    PendingOrderService pendingOrderSvc = new PendingOrderService();

                    //检查台位、单据中是否存在其他设备不同的数据，存在的话弹框提示是否删除不同数据
                    bool isDeleteDifferenceData = false;
                    // If either service finds local rows whose uids are absent from the incoming
                    // lists, a type 4 notification asks listeners whether to delete those rows.
                    if (tableStatusSvc.IsExistDiffrentData(initSceneResponseModel.TableStatus) || pendingOrderSvc.IsExistDiffrentData(initSceneResponseModel.Orders))
                    {
                        // The answer is written into a captured local that AddRange reads right
                        // after. It therefore takes effect only if the listener invokes the
                        // callback before Invoke returns; otherwise the differing rows are kept.
                        Action<bool> callback = (result) => { isDeleteDifferenceData = result; };
                        ActionCallBack?.Invoke(new NotifyInformation()
                        {
                            notifyType= 4,
                            callbackParam = callback
                        });
                    }                 

                    // Null lists are skipped; table statuses are saved before orders.
                    if (initSceneResponseModel.TableStatus != null)
                    {
                        tableStatusSvc.AddRange(initSceneResponseModel.TableStatus, isDeleteDifferenceData);
                    }

                    if (initSceneResponseModel.Orders != null)
                    {                        
                        pendingOrderSvc.AddRange(initSceneResponseModel.Orders, isDeleteDifferenceData);
                    }

                    // Listeners hear of the initial scene only after both lists have been stored.
                    ActionCallBack?.Invoke(new NotifyInformation()
                    {
                        notifyType = notifyType,
                        code = code,
                        data = data,
                        callbackParam = callbackParam
                    });
                    break;
            }
        }
    }
}
