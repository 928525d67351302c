namespace PeltaLin.Domain.Events {
    /// <summary>
    /// Default is 0, so an unset value of this type reads as Default rather than as a real host
    /// action.
    /// </summary>
    public enum HostClientEventAtionType {
        Default,
        OpenHostSettingTool,
        SyncHostData,
        HostPrint,
        HostRoute,
        PendingOrderDataChanged,
        SavePaymentStatus,
        RefundDeposit,
        UpdateConnMode,
        PaymentRefundCoupon,

        // Members the ticket module (063) names.
        PlaceOrder,
        手动复台锁台,

        // Member the shoppingcart module (052) names (the coupon scan of a restaurant cart).
        ScanCoupon,

        // Members the restaurant floor (ChineseFoodSpaceManageViewModel) handles.
        SavePaymentStatusForWestFood,
        ClearAbnormalPendingOrder,
        HandleAbnormalCouponConsume,
        FuTai,
        DoKDS,
        AddOrderReplenishment,
        // Member the customer module (054) names (a member's history ticket printed through the host).
        PrintOrder,
        // Member the system module's abnormal coupon consume page names (refund or hang one recovery record) (wt-backoffice4).
        ExecuteCouponRecovery,
    }
    /// <summary>
    /// PrintError is the only member, so it is also the zero and default value.
    /// </summary>
    public enum MessageBusType {
         PrintError,
    }
}
