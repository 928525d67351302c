/*
 * Reads every client printer configuration and writes one changed printer back, returning a bool
 * for the update.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IClientPrinterRepository
    {
        /// <summary>
        /// 获取所有打印机配置
        /// </summary>
        /// <returns>打印机配置集合</returns>
        IEnumerable<ClientPrinter> GetAll();

        bool UpdateClientPrinter(ClientPrinter clientPrinter);
    }
}
