// Stand-in for the AI recognition process manager (AIProductExpandServicesV4): it starts, watches and ends the
// recognition process on the till's computer (the recognizer that the AI product and local face recognition run
// in). No such process can be had here and none is started, so ending it (KillProcess, called before model files
// are replaced) has nothing to end. Only what the built callers use is here.
namespace PeltaLin.Domain.Services.Implementations
{
    public static partial class AIProductExpandServicesV4
    {
        /// <summary>Ends the recognition process so its model files can be replaced (none runs here).</summary>
        public static void KillProcess()
        {
        }
    }
}
