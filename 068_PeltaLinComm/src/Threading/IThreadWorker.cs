/*
 * Internal worker contract with a group name, its ThreadWork, a running check and a finish call.
 */
namespace PeltaLin.Comm.Threading {
    internal interface IThreadWorker {
        string GroupName { get; set; }
        ThreadWork Work { get; }
        bool CheckRuning();
        void FinishRunning();
    }
}
