
/*
 * Declares an internal class in the models namespace with no members.
 */
namespace PeltaLin.PaymentModule.Models
{
    class BackgroundTaskService
    {
    }
}
