using System;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 报货单: reading a request by uid and the transfer of stock flows are called by no built file.
    /// </summary>
    public class ProductRequestServices : IProductRequestServices
    {
        public ProductRequestData QueryProductRequestById(Int64 uid)
        {
            throw new NotSupportedException("called by no built file");
        }

        public bool? TransferInvertoryEx(PosTouch.V_StockFlow stockFlow, out string msg)
        {
            throw new NotSupportedException("called by no built file");
        }
    }
}
