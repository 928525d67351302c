/*
 * Declares adding an order operate history, with the caller choosing isUpload.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IOrderOperateHistoryServices : IBaseServices
    {
        void addOrderOperateHistories(OrderOperateHistory model, bool isUpload);
    }
}
