/*
 * Disposable contract exposing a SaveChanges call that returns a bool.
 */
using System;

namespace PeltaLin.Infrastructure.Data
{
    public interface IUnitOfWork : IDisposable
    {
        bool SaveChanges();
    }
}
