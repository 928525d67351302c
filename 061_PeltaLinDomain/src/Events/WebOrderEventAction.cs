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
        Refresh,
        /// <summary>
        /// A web order notice was opened (WebOrderModuleArgs.NotificationResponse).
        /// </summary>
        WebOrderNotification,
        /// <summary>
        /// 取单机配置 (the platform settings window)
        /// </summary>
        OpenPlatformSetting,
        /// <summary>
        /// Publish the notice of WebOrderModuleArgs.NotificationRequest.
        /// </summary>
        Notify,
        /// <summary>
        /// Show the notice of WebOrderModuleArgs.NotificationRequest as a pop-up preview (the web-order change notices).
        /// </summary>
        PopupPreview,
        /// <summary>
        /// The delivery of an order changed (WebOrderModuleArgs.NotificationRequest with its DeliveryAction, e.g. downgraded to the store's own delivery).
        /// </summary>
        DeliveryUpdated
    }
}
