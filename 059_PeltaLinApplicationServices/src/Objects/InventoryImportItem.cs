/*
 * Holds one inventory import row: its row number, an error message and its Specialty sale data.
 */
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;

namespace PeltaLin.ApplicationServices.Objects
{
    public class InventoryImportItem
    {
        public int RowNum { get; set; }
        public string ErrorMsg { get; set; }
        public Specialty SaleInfo { get; set; }
    }
}
