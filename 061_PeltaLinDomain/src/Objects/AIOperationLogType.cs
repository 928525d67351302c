namespace PeltaLin.Domain.Objects
{
    public enum AIOperationLogType
    {
        /// <summary>
        /// Numbers jump from 5 to 11, leaving 6 to 10 free; the value, not the listed position,
        /// identifies a log entry.
        /// </summary>
        StartTicket = 1, // 开始点单
        DetectSuccess = 2, // 识别成功
        CompleteTicket = 3, // 完结点单
        CompleteTicketDateTime = 4, // 消费时长
        /// <summary>
        /// Total count of the completed order; shares no value with the click members from 11 up.
        /// </summary>
        CompleteTicketTotalNum = 5,
        AddClick = 11, // 台头加号
        DeteleClick = 12, // 台头删除
        NoCodeClick = 13, // label标签没码
        OverlayClick = 14, // 一键重叠
        RedetectClick = 15, // 重新点单
        ReplaceClick = 16, // 台头换号
        ReplaceOrDeletePictureId = 17,
        PayStart = 18, // 发起支付
        ScanPictureId = 19, // 台头扫码
        ResultJson = 20, // 识别json
        MarkJson = 21, // 标候选框json
        SubmitTicketTime = 22,
        TotalProductNumberInTicket = 23,

    }
}
