/*
 * Declares adding, listing and deleting payment info for socket orders. Lists are read by product
 * order id or by ticket uid, and deletion is by product order id.
 */
namespace PeltaLin.Domain.Repositories
{
    using System.Collections.Generic;
    using PeltaLin.Domain.Objects;

    public interface ISocketOrderPayinfosRepository
    {
        bool AddSocketOrderPayinfos(SocketOrderPayinfos model);
        List<SocketOrderPayinfos> GetSocketOrderPayinfosList(long productOrderId);
        List<SocketOrderPayinfos> GetSocketOrderPayinfosListByTicketUId(long ticketUid);
        bool DelSocketOrderPayinfos(long productOrderId);
    }
}
