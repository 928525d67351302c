/*
 * Holds the .dpt template file names used by label printing.
 */
namespace PosTouch.P
{
    /// <summary>
    /// dpt文件名常量类，把文件名素统一放这里管理
    /// </summary>
    public static class PrintSourceFile
    {
        public const string CashierLabel = "cashierLabel.dpt";
        public const string CashierLabel4Instruction = "cashierLabel4Instruction.dpt";
        /// <summary>
        /// This resolves to the same file as CashierLabel4Instruction, so both constants load one
        /// template.
        /// </summary>
        public const string hangorderLabel4Instruction = "cashierLabel4Instruction.dpt";
    }
}
