namespace PosTouch.P
{
    /// <summary>
    /// 打印机接口
    /// </summary>
    interface IPrinter
    {
        //打印
        bool Print(SubmitAction logWrite = null);

        /// <summary>
        /// Opens the cash drawer, separate from Print so a drawer can be opened without printing
        /// anything.
        /// </summary>
        void OpenBox();
    }
    /// <summary>
    /// The hang-order constant names the same template file as CashierLabel4Instruction, so both
    /// print with one layout.
    /// </summary>
    public static class PrintSourceFile
    {
        /// <summary>
        /// 标签文件(<T_Item>)
        /// </summary>
        public const string CashierLabel = "cashierLabel.dpt";
        /// <summary>
        /// 标签文件(<T_Instruction>)
        /// </summary>
        public const string CashierLabel4Instruction = "cashierLabel4Instruction.dpt";
        /// <summary>
        /// 标签文件(<T_HangOrder>)
        /// </summary>
        public const string hangorderLabel4Instruction = "cashierLabel4Instruction.dpt";
    }
}
