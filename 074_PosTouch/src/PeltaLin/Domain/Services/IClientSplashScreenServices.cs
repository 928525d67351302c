/*
 * Declares a query that returns the client splash screen entries.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    public interface IClientSplashScreenServices : IBaseServices
    {
        IEnumerable<ClientSplashScreen> QueryClientSplashScreen();
    }
}
