/*
 * A user's label printer: ids, name, address, print mode, the driver printer name, and whether it
 * also prints summary labels.
 */
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    public class UserLabelPrinter
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public long Uid { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public PrintModeEnum PrintMode { get; set; }
        public string DrivePrintName { get; set; }

        /// <summary>
        /// 是否需要打印汇总标签
        /// </summary>
        public bool IsLabelDestineTotalPrinter { get; set; }
    }
}
