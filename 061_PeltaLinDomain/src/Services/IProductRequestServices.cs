/*
 * Loads request data by uid; the transfer returns bool?, so null is a third outcome beside true
 * and false.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PeltaLin.Domain.Services
{
    public interface IProductRequestServices : IBaseServices
    {
        ProductRequestData QueryProductRequestById(Int64 uid);

        bool? TransferInvertoryEx(PosTouch.V_StockFlow stockFlow, out string msg);
    }
}
