using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The sale information of an imported inventory row (InventoryImportItem.SaleInfo); no caller
    /// reads its content yet.
    /// </summary>
    [Serializable]
    public class Specialty
    {
    }
}
