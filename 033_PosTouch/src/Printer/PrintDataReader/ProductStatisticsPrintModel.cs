using static PosTouch.Printer.PrintDataReader.Ticket.ProductStatisticsPrintModel;
namespace PosTouch.Printer.PrintDataReader
{
    /// <summary>
    ///菜品统计报表打印模板类
    /// </summary>
    public partial class ProductStatisticsPrintModel
    {
        /// <summary>
        /// 菜品统计报表打印部分模块类
        /// </summary>
        public PrintData printData { get; set; }

        /// <summary>
        /// 打印模块设置类
        /// </summary>
        public PrintSet printSetting { get; set; }
    }
}
