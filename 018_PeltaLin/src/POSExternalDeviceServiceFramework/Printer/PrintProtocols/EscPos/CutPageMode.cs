/*
 * Paper-cut modes stored as single bytes for ESC/POS cut commands.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    public enum CutPageMode : byte
    {
        Cut = 0x01,//搭配传入走纸距离的CUT切纸命令 (该命令功能与PrintAndFeedLines方法功能一致) 
        Cut2 = 0x31, //只切纸
        FeedNCutPage = 0x42 //走纸+切纸
    }
}
