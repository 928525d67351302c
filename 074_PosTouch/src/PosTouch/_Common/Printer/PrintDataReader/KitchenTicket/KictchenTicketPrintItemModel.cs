/*
 * Holds one line of a kitchen ticket: a product with its quantity, price and remark, or a package
 * whose member lines in PackageProducts are printed as a nested block.
 */
using System.Collections.Generic;
using PosTouch.P;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;

namespace PosTouch._Common.Printer.PrintDataReader.KitchenTicket
{
    // ReSharper disable once InconsistentNaming
    public class KictchenTicketPrintItemModel
    {
        public Product Product { get; set; }

        public decimal Quantity { get; set; }
        /// <summary>
        /// When set, the quantity column prints this earlier amount followed by the new amount or a
        /// not-made mark, and the unit column stays empty.
        /// </summary>
        public decimal? HistoryQuantity { get; set; }

        public decimal Price { get; set; }

        public string Remark { get; set; }

        /// <summary>套餐名称,只有PackageUid属性不为空的时候才表示套餐</summary>
        public string Package { get; set; }

        /// <summary>套餐组唯一标识</summary>
        public string PackageUid { get; set; }

        /// <summary>打印机设备名称</summary>
        public string PrintDeviceName { get; set; }

        /// <summary>套餐组已被打印过</summary>
        public bool PackagePrintEnd { get; set; }

        /// <summary>
        /// When true, the product name is printed after a two-space indent.
        /// </summary>
        public bool IsIndent { get; set; }

        public IEnumerable<KictchenTicketPrintItemModel> PackageProducts { get; set; }
    }
}
