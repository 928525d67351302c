using PeltaLin.Domain.Implementations;
using PeltaLin.Down.Service;
using PeltaLin.HttpServer;
using PeltaLin.Service;

namespace PeltaLin.PaymentModule.Models
{
    /// <summary>
    /// Has no members.
    /// </summary>
    class BackgroundTaskService
    {
    }
}
