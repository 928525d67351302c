/*
 * Names the kinds of ticket operation, with None as the zero default.
 */
namespace PeltaLin.Domain.Events {
    public enum OperaType {
        None,
        TakeOut,
        /// <summary>
        /// 托管机小票
        /// </summary>
        PrintTakeOutRemind
    }
}
