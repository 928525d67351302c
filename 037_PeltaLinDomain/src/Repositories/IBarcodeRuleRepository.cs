/*
 * Declares a store that lists all barcode rules and adds one.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IBarcodeRuleRepository
    {
        List<BarcodeRule> GetAll();
        void Add(BarcodeRule barcodeRule);
    }
}
