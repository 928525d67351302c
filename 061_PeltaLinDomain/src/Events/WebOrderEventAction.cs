namespace PeltaLin.Domain.Events
{
    //网单发生的动作
    public enum WebOrderEventAction { 
        /// <summary>
        /// Default is 0 and means no web order action.
        /// </summary>
        Default,
        ShowPickUpNoticeWindow,
        ShowStoreWebSiteStatusWindow,
        ShowCrossStorePrinterWindow,
        CommunityGroupPurchaseOrderPrint,
        Refresh
    }
}
