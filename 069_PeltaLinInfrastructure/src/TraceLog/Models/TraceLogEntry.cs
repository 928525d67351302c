namespace PeltaLin.Infrastructure.TraceLog.Models
{
    /// <summary>
    /// Members have no explicit values, so each one's number is its position; inserting or
    /// reordering members shifts the numbers of every later member.
    /// </summary>
    public enum TraceEvent
    {
        TraceLink,
        ShoppingcartClear,
        ShoppingcartItemAdd,
        ShoppingcartItemRemove,
        ShoppingcartItemIncreaseQuantity,
        ShoppingcartItemDecreaseQuantity,
        ShoppingcartItemSelected,
        ShoppingcartItemUnselected,
        ShoppingcartOpenItemEditor,
        ShoppingcartOpenGroupEditor,
        ShoppingcartCloseItemEditor,
        ShoppingcartCloseGroupEditor,
        ShoppingcartClosePaymentView,
        OpenCustomerSearchView,
        OpenCustomerSearchPanel,
        OpenCustomerDetailsView,
        CloseCustomerSearchView,
        CloseCustomerSearchPanel,
        CloseCustomerDetailsView,
        SearchCustomer,
        CustomerSelected,
        CustomerUnselected,
        FastScanCodeForPayment,
        OpenPaymentView,
        ClosePaymentView,
        WebOrderReceive,
        WebOrderWaitingForProduction,
        WebOrderProduction,
        WebOrderProduced,
        WebOrderWaitingForDispatch,
        WebOrderDispatch,
        WebOrderDispatched,
        WebOrderCancelled,
        WebOrderComplete,
        WebOrderDiscover,
        WebOrderDispatchRouting,
        WebOrderCashier,
        WebOrderRecovery,
        PendingOrderAdd,
        PendingOrderModify,
        PendingOrderDelete,
        PendingOrderConfirm,
        PendingOrderKaiTaiAndAdd,
        PendingOrderModifyTableStatusAndOrder,
        AlipayTouchDeviceSDKInstalled,
        AlipayTouchDeviceSDKDownloadError,
        AlipayTouchDeviceSDKInstallError,
        AlipayTouchDeviceSNBinded,
        AlipayTouchDeviceSNBindError,
        RfidPrintSuccessLabelCount,
        ElectronicScaleLegacyTypeMigration,
        /// <summary>
        /// Adding a new event at the end keeps the numbers of all existing members unchanged.
        /// </summary>
        MenuClick,
    }

    /// <summary>
    /// Numbering starts at 1, so 0, which is also default(TraceSubEvent), matches no named member.
    /// </summary>
    public enum TraceSubEvent
    {
        /// <summary>
        /// The explicit 1 sets the base, and every later member counts up from it, so
        /// WebOrderReceiveStarted is 2.
        /// </summary>
        WebOrderDiscoverFound = 1,
        WebOrderReceiveStarted,
        WebOrderReceiveSkipped,
        WebOrderReceiveSucceeded,
        WebOrderKitchenStarted,
        WebOrderKitchenRetried,
        WebOrderKitchenSucceeded,
        WebOrderDispatchRoutingChecked,
        WebOrderDispatchRoutingRejected,
        WebOrderDispatchStarted,
        WebOrderDispatchSucceeded,
        WebOrderCashierStarted,
        WebOrderCashierSucceeded,
        WebOrderCancelStarted,
        WebOrderCancelSucceeded,
        WebOrderRecoveryStarted,
        WebOrderRecoverySucceeded,
    }
}
