/*
 * Holds the text that UnionPayPrintDataReader returns for the 打印内容 field.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices.Print
{
    internal class UnionPayPrintModel
    {
        internal string PrintContent { get; set; }
    }
}
