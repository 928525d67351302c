namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// The action types of the cart's order requests (opening with dishes, adding, returning, moving, merging,
    /// clearing) that the floor follows when another till or this till's cart sends them through the host
    /// (ChineseFoodSpaceManageViewModel.DoSyncAction, DoUploadLogSensitiveData). No host action of any part
    /// answers them yet; they carry numbers of their own, apart from the host's action codes (ActionCodes).
    /// </summary>
    public enum RequestPathConstants
    {
        CreatePendingOrderBase = 37501,
        ForCheTai = 37502,
        FastCheTai = 37503,
        FastBacthCheTai = 37504,
        FastDingCan = 37505,
        MergeToPendingOrderBatch = 37506,
        BatchAndChangeToPendingOrder = 37507,
        BatchReturnBackItemToPendingOrder = 37508,
        BatchDelCategoryItemToPendingOrder = 37509,
        BatchUpdatePendingOrderItemQuantities = 37510,
        BatchDelPendingOrderItem = 37511,
        BatchTableTransfer = 37512,
        UpdatePendingOrderItem = 37513,
        UpdateItemAdditionalInfo = 37514,
        TableClear = 37515,
        FastTableClear = 37516,
        ClearHangOrder = 37517,
        PaymentResult = 37518,
        TableTransfer = 37519,
        MergePendingOrderToAnother = 37520,
        PartyPendingOrderToAnother = 37521,
        FastRefund = 37522,
        CreateWaiMaiPendingOrder = 37523,
        UpdateWaiMaiPendingOrder = 37524,
        ForWaiMai = 37525
    }
}
