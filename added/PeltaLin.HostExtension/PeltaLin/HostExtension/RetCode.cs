namespace PeltaLin.HostExtension
{
    /// <summary>
    /// Result codes the self-service order actions send as the notify action type: UpdateSuccess
    /// is the sync of changed tables and orders (ActionCodes.ChangeTableStatusAndPendingOrderSimpleDtoSync).
    /// </summary>
    public enum RetCode
    {
        UpdateSuccess = ActionCodes.ChangeTableStatusAndPendingOrderSimpleDtoSync
    }
}
