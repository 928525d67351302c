/*
 * Store scopes for sync; zero, the default, is the base store.
 */
namespace PeltaLin.Domain.Objects
{
    public enum SyncStoreTypeEnum
    {
        BaseStore=0,//基础门店
        MyselfStore=1,//自己门店
        OthreStore=2//其它门店
    }
}
