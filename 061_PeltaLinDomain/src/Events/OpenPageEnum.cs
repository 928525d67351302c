namespace PeltaLin.Domain.Events {
    /// <summary>
    /// Default is 0; each page member takes the next integer in the order listed, so inserting one
    /// shifts those after it.
    /// </summary>
    public enum OpenPageEnum {
        Default,
        /// <summary>
        /// AI拍照学习列表
        /// </summary>
        LearnListPage,
        /// <summary>
        /// AI报数
        /// </summary>
        AIStudyWindow,
        /// <summary>
        /// 切换门店
        /// </summary>
        ReplaceWindow,
        /// <summary>
        /// 快捷点单（小键盘）
        /// </summary>
        AddProductRapiCashierPage,
    }
}
