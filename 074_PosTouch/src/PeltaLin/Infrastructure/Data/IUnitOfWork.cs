/*
 * Disposable unit of work whose SaveChanges reports success as a bool.
 */
using System;

namespace PeltaLin.Infrastructure.Data
{
    public interface IUnitOfWork : IDisposable
    {
        bool SaveChanges();
    }
}
