namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// No explicit values are set, so these enums number from 0 in declaration order.
    /// </summary>
    public enum AIFaceOperateType
    {
        OpenRightCustomer,
        CloseRightCustomer,
        DetectFace,
        OpenServiceLog,
        ClearTicket,

        // Members the member selector popup (054) names (wt-members2).
        HideScanShowMainWindow,
        CloseCustomerWindow,
    }

    public enum AddCustomerType
    {
        None,
        CustomerKinship,
    }

    public enum AddStateReportLogEntry
    {
        LocalHostDevice,
        ChineseFoodDevice,
        CateringDevice,
        /// <summary>
        /// 主设备在线心跳
        /// </summary>
        MainAlive,
        /// <summary>
        /// 反向查询（主机经同步反查本机与主机的连接）
        /// </summary>
        反向查询,
    }

    public enum AppointmentType
    {
        Appointment,
        AppointmentRefund,
    }

    public enum BarItemEventAction
    {
        Default,
        KitchenPrint,
        TemporaryProduct,
        BillPrint,
        ShoppingcartEditorBarPendingOrderBarItem,
    }

    public enum BatchShowViewType
    {
        BatchCost,
        ArrivalStockItemBarch,
    }

    public enum CustomerDetailOperationType
    {
        Default,
        Point,
        Coupon,
        CustomerLevel,
        PassProduct,
        ShoppingCard,
        DiscountDetail,
        TakeDeposit,
        AddDeposit,
        Repayment,
        ShoppingCardSelector,

        // Member the customer module (054) names (a pass product of the member taken into the cart).
        Payproduct,
    }

    /// <summary>
    /// Inserting or reordering members shifts every value after them; anything that stores the
    /// number would then read the wrong member.
    /// </summary>
    public enum CustomerOperationType
    {
        Default,
        Search,
        Search2,
        SearchForBar,
        Validate,
        Lose,
        SMSVerification,
        CardToCard,
        PasswordVerification,
        PrepaidCard,
        TakeDeposit,
        PrepaidCardRecharge,
        PassProductHistory,
        CustomerBalanceDetails,
        CustomerDetails,

        // Member the beverage deposit module (050) names (a member's check before a take-out).
        Verify = 27101,
        AppointmentSelect,

        // Member the member recharge page (054) names (choosing the member to recharge).
        RechargeSelect = 33001,
    }

    public enum DepositOperateEnum
    {
        ShowDepositList,
        DoDeposit,
        RefundDeposit,
    }

    public enum EditDomainValidEnum
    {
        Password,
        AddCustomer,
        Remark,
        ScanCode,
        InputText,
        validatePassword,
        inputPassword,
        input,
        inputAndValidate,
        TextArea,

        // Member the member recharge pay page (054) names (a remark taken as it is typed).
        None,

        // Member the system module's branch pairing names (a numeric safe code) (wt-backoffice4).
        Num,
    }

    public enum EventAction
    {
        Default,
        Update,
        Clear,

        // Actions the payment pages raise.
        Hide,

        // Action the single scan-pay page raises (clearing the payment code on the customer display).
        ComplexPaymentChange,
    }

    public enum EventOperateType
    {
        DefaultType,
        Init,
        Shoppingcart,
        Payment,
        Customer,
        Payment_QRCode,
        TicketItem_InfoChange,

        // Operations the payment pages raise.
        ScanPay,
        ShowAdText,
    }

    public enum ExtDeviceEvent
    {
        NotifyRFIDDevice,
        ShowRFIDWriteOff,
        ShowScaleTransfer,
        // Asked by the system module's barcode scale settings ("前往设置条码秤") (wt-backoffice4).
        OpenEditDialog,
    }

    /// <summary>
    /// RFID basket actions requested through device events.
    /// </summary>
    public enum ExtDeviceEventAction
    {
        RFIDBasketConnect,
        RFIDBasketConnectWithoutMsg,
        RFIDBasketRead,
        RFIDBasketReadContinue,
        RFIDBasketReadContOnlyRead,
        RFIDBasketReadContNotInvert,
        RFIDBasketReadStop,
        RFIDBasketWrite,
        RFIDBasketDispose,
        // Actions the RFID write-off window raises (wt-backoffice4).
        addRFIDWriteOffServer,
        removeRFIDWriteOffServer,
        setBlacklist,
    }

    public enum HandOverReportEventAction
    {
        ShowHandOverReport,
        UnionPaySettleAccount,
        DailyCashiserSummariesPage,
        SaleProductPage,
        HandOverReportConfirm,
        CallMasterWorkStop,
        PreView = 36500,
        ForceDisplayHanverReportWindow = 36501,
        DailySummaryNoHandoverReport = 36502,
    }

    /// <summary>
    /// Default is 0, so an uninitialised field reads as Default.
    /// </summary>
    public enum HangOrderOprateType
    {
        Default,
        UpdatePayFlag,
        HangOrderForBar,
        StartUsingTable,
        TakeOrder,
        SelfServiceOrder,
        UpdateCountEntity,
        UpdateOprateMode,
        SetUsingTable,
    }
}
