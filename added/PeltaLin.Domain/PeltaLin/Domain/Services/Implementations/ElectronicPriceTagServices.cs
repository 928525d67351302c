using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 电子价签: the price update of the store's electronic price tags is called by no built file
    /// (no part holds the device settings or the tag system's device, see the device framework's
    /// ElectronicPriceTagDeviceFactory).
    /// </summary>
    public class ElectronicPriceTagServices : IElectronicPriceTagServices
    {
        public bool UpdateProduct(List<Product> items)
        {
            throw new NotSupportedException("called by no built file");
        }
    }
}
