namespace PeltaLin.Domain.Objects
{
    //同步状态
    public enum SyncState
    {
        //已接收
        Received = 0,

        //已写入数据库
        SaveToDatabase = 1,
        // Members the PosTouch pages and their sync/print code name (wt-ptcore2).
        None = 34500,
        PENDING = 34501,
        Unsynced = 34502,
        MergeToPosClientStart = 34503,
        DataChange = 34504,
    }
}
