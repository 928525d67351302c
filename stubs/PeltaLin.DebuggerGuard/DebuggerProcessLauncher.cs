// Stand-in for the debugger guard's launcher (the separate protection program and its report
// channel to the POS back end), which no part holds and this build cannot reach. It guards
// nothing and opens no check: it only writes the lifecycle event, which the real launcher reports
// to the back end, into the application log.
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Infrastructure.Security
{
    public static class DebuggerProcessLauncher
    {
        public static void NotifyCurrentProcessLifecycleEvent(DebuggerProcessLifecycleEvent lifecycleEvent)
        {
            LoggerFactory.GetLogger().InfoAsync($"debugger guard lifecycle event: {lifecycleEvent}");
        }
    }
}
