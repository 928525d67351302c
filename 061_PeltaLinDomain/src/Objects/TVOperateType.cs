/*
 * TV screen operations with fixed codes. Call, at 1241, stands apart from the run 2324 through
 * 2327.
 */
namespace PeltaLin.Domain.Objects
{
    public enum TVOperateType
    {
        //叫号
        Make = 2324,
        
        //呼叫
        Call = 1241,

        //清除备餐
        ClearPrepare = 2325,

        //清除待取
        ClearWaitGet = 2326,

        //清除所有
        ClearAll = 2327
    }
}
