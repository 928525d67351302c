namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// 餐台正常模式点击桌台后的业务动作 (what ChineseFoodTableActionDecision.GetNormalAction picks
    /// for a tapped table).
    /// </summary>
    public enum ChineseFoodTableNormalAction
    {
        OpenTable = 0,
        OpenOrderDetails = 1,
        QuickCashier = 2,
        ClearTable = 3,
        RetrySubmitPaidUnUploadOrder = 4
    }
}
