/*
 * Each partial class here gives one action an explicit IAction.Execute that forwards to the
 * action's own Execute overload, so the factory can run every action through the one interface.
 * All but ProductStockAction call the three-argument form with the item's token first.
 * ProductStockAction instead keeps the factory's userId, item and callback and adds false. The
 * callback is passed on only to ProductStockAction; the others never invoke it, so any reply they
 * give comes back only as the returned ActionResponse.
 */
using System;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;

// Joins the newer host actions (Execute(token, userId, item)) to the factory's IAction: the token
// is the connection's, set on the item by HostActionHandler before the action runs.
namespace PeltaLin.HostExtension.Actions
{
    partial class DeletePendingOrderByThirdCouponAction
    {
        /// <summary>
        /// Because this is an explicit interface member, it runs only when the action is called
        /// through an IAction reference; a call on the class type goes straight to the overload
        /// below.
        /// </summary>
        ActionResponse IAction.Execute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            // The null-conditional read means a null actionItem does not throw here: both the
            // token and the item reach the overload as null, and that overload decides what
            // happens next.
            return Execute(actionItem?.Token, userId, actionItem);
        }
    }
}

namespace PeltaLin.HostExtension
{
    partial class AddPendingOrderPaymentAction
    {
        /// <summary>
        /// This uses the same forwarding as the other actions: the token comes from the item
        /// itself, so an item whose Token was never set reaches Execute with a null token.
        /// </summary>
        ActionResponse IAction.Execute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            return Execute(actionItem?.Token, userId, actionItem);
        }
    }

    partial class LorroDorDeletePendingOrderAction
    {
        ActionResponse IAction.Execute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            return Execute(actionItem?.Token, userId, actionItem);
        }
    }

    partial class LorroDorModifyDishesStatusAction
    {
        ActionResponse IAction.Execute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            return Execute(actionItem?.Token, userId, actionItem);
        }
    }

    partial class SavePaymentStatusAction
    {
        ActionResponse IAction.Execute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            return Execute(actionItem?.Token, userId, actionItem);
        }
    }

    partial class SelfServicePartPayOnlineAction
    {
        ActionResponse IAction.Execute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            return Execute(actionItem?.Token, userId, actionItem);
        }
    }

    partial class BatchModifyTableStatusAction
    {
        /// <summary>
        /// This forwards as the others do; the userId given to IAction is handed on unchanged
        /// beside the item's token.
        /// </summary>
        ActionResponse IAction.Execute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            return Execute(actionItem?.Token, userId, actionItem);
        }
    }

    partial class DeleteHostDataAction
    {
        ActionResponse IAction.Execute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            return Execute(actionItem?.Token, userId, actionItem);
        }
    }

    partial class FuTaiAction
    {
        ActionResponse IAction.Execute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            return Execute(actionItem?.Token, userId, actionItem);
        }
    }

    partial class QueryProductStockOccupationAction
    {
        ActionResponse IAction.Execute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            return Execute(actionItem?.Token, userId, actionItem);
        }
    }

    partial class SelfServicePayOnlineAction
    {
        ActionResponse IAction.Execute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            return Execute(actionItem?.Token, userId, actionItem);
        }
    }

    partial class SelfServicePayOnlineAutoClearAction
    {
        ActionResponse IAction.Execute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            return Execute(actionItem?.Token, userId, actionItem);
        }
    }

    partial class SelfServicePrePayAutoClearAction
    {
        ActionResponse IAction.Execute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            return Execute(actionItem?.Token, userId, actionItem);
        }
    }
}

namespace PeltaLin.HostExtension
{
    partial class ProductStockAction
    {
        /// <summary>
        /// Unlike the rest of this file, this action's IAction entry keeps the callback and does
        /// not read a token from the item.
        /// </summary>
        ActionResponse IAction.Execute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            // The fourth argument is fixed at false for every call that comes through IAction, so
            // whatever that flag turns on in the four-argument Execute is never reached by this
            // route.
            return Execute(userId, actionItem, callBack, false);
        }
    }
}

namespace PeltaLin.HostExtension
{
    partial class DianDanAndShouYinAction
    {
        /// <summary>
        /// This is the same token-first forwarding; the callback argument is dropped here, as in
        /// every action except ProductStockAction.
        /// </summary>
        ActionResponse IAction.Execute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            return Execute(actionItem?.Token, userId, actionItem);
        }
    }
}

namespace PeltaLin.HostExtension.Actions
{
    partial class AddOrderByCouponAndNormalAction
    {
        ActionResponse IAction.Execute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            return Execute(actionItem?.Token, userId, actionItem);
        }
    }

    partial class AddPendingOrderByThirdCouponAction
    {
        /// <summary>
        /// This forwards like its neighbours; any ActionResponse the overload returns, including
        /// null, goes back to the factory's caller as is.
        /// </summary>
        ActionResponse IAction.Execute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            return Execute(actionItem?.Token, userId, actionItem);
        }
    }

    partial class DeleteAddPendingOrderByThirdCouponAction
    {
        ActionResponse IAction.Execute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            return Execute(actionItem?.Token, userId, actionItem);
        }
    }
}

namespace PeltaLin.HostExtension
{
    partial class LorroDorKaiTaiDianDanAction
    {
        ActionResponse IAction.Execute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            return Execute(actionItem?.Token, userId, actionItem);
        }
    }

    partial class SelfServiceOrderPendingOnEmptyTableAction
    {
        ActionResponse IAction.Execute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            return Execute(actionItem?.Token, userId, actionItem);
        }
    }

    partial class SelfServiceOrderPendingOnTableAction
    {
        ActionResponse IAction.Execute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            return Execute(actionItem?.Token, userId, actionItem);
        }
    }

    partial class SelfServiceOrderAppendingAction
    {
        ActionResponse IAction.Execute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            return Execute(actionItem?.Token, userId, actionItem);
        }
    }

    partial class SelfServicePrePayOrderPendingAction
    {
        ActionResponse IAction.Execute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            return Execute(actionItem?.Token, userId, actionItem);
        }
    }

    partial class ModifyTableStatusAndPendingOrderAction
    {
        ActionResponse IAction.Execute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            return Execute(actionItem?.Token, userId, actionItem);
        }
    }

    partial class LorroDorModifyOrderAction
    {
        ActionResponse IAction.Execute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            // A new action with a token-first Execute overload joins IAction the same way: one
            // explicit member that reads the token off the item and returns the overload's
            // response.
            return Execute(actionItem?.Token, userId, actionItem);
        }
    }
}
