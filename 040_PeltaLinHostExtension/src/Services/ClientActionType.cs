/*
 * Client action kinds in two ranges. The first seven are numbered in sequence from 0. The rest
 * take their numbers from ActionCodes constants, so casting between an action code and this enum
 * keeps the same integer value. Two of these members have names that differ from their codes, for
 * example OrderPlaced has the same value as KaiTaiAndAddPendingOrder.
 */
namespace PeltaLin.HostExtension.Services
{
    public enum ClientActionType
    {
        Defualt = 0,
        Add,
        Remove,
        PartRemove,
        AddByCompany,
        RemoveByCompany,
        PartRefund,

        AddPendingOrder = ActionCodes.AddPendingOrder,
        OrderPlaced = ActionCodes.KaiTaiAndAddPendingOrder,
        CompletedPendingOrder = ActionCodes.UnlockPendingOrderState,
        PendingOrder_PayReceipt = ActionCodes.ShouKuan,
        UnLockTable = ActionCodes.UnlockTableStatus,

        // The linked tables' actions (the whole-group order detail sends them to the host).
        LorroDorOrder = ActionCodes.LorroDorModifyOrder,
        CancelLorroDor = ActionCodes.CancelLorroDor,
        ModifyDishessStatus = ActionCodes.LorroDorModifyDishesStatus,
        DeleteLorroDorPendingOrder = ActionCodes.LorroDorDeletePendingOrder,
        UpdateLorroDorPendingOrderForModify = ActionCodes.LorroDorTuiCaiOrder
    }
}
