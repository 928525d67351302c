/*
 * Printer kinds. After Drive, the members DIRECT through TFP1 implicitly take the values 2 to 7.
 */
namespace PeltaLin.Domain.Objects
{
    public enum PrintPrinterType
    {
        Command = 0,//使用命令控制打印机
        Drive = 1,//采用信纸打印技术控制打印机（ESC和本地打印机驱动）
        DIRECT,
        Driver,
        Normal,
        Pos,
        REMOTE,
        TFP1,
    }
}
