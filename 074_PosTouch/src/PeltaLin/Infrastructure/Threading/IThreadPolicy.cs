/*
 * Decides how a given thread is made to exit.
 */
using System.Threading;
namespace PeltaLin.Infrastructure.Threading
{
    public interface IThreadPolicy
    {
        void Exit(Thread thread);
    }
}
