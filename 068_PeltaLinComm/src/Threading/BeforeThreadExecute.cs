/*
 * Callback signature taking the ThreadWork item, named for the point before execution.
 */
namespace PeltaLin.Comm.Threading {
    public delegate void BeforeThreadExecute(ThreadWork work);
}
