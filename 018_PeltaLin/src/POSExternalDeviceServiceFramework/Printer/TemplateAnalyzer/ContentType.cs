namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// Numbering starts at 1, so default(ContentType), which is 0, is not a member. The values 8
    /// and 9 match DriveCellType.Table and TableCell.
    /// </summary>
    public enum ContentType
    {
        Text = 1,//小票、文本
        Image = 2,//格式图片
        Barcode = 3, //条形码
        QRCCode = 4, //二维码
        Feed = 5, //进纸
        Rfid = 6,//RFID打印

        Line=7,//打印线

        Table = 8,
        TableCol = 9,

        Rectangle=10,//打印矩形
        Circle=11,//打印圆形
    }
}
