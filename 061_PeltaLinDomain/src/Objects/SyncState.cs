namespace PeltaLin.Domain.Objects
{
    //同步状态
    public enum SyncState
    {
        //已接收
        Received = 0,

        //已写入数据库
        SaveToDatabase = 1
    }
}
