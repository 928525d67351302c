/*
 * Steps of a web order write-off, from showing and completing it to printing, querying, writing
 * off and deleting.
 */
namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 网单核销系列动作
    /// </summary>
    public enum WebOrderWriteOffEventAction { 
        Default,
        Show,
        Complete,
        Print,
        PrintForComplete,
        /// <summary>
        /// 出品单
        /// </summary>
        KitchenPrint,
        PrintOrderForCustomFunction,
        QueryAllWebOrder,
        WriteOff,
        Delete,
    }
}
