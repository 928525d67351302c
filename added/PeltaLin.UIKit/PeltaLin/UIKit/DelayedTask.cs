using System;
using System.Threading;

namespace PeltaLin.UIKit
{
    /// <summary>
    /// Runs an action once on a pool thread after a delay; Stop before it fires cancels it.
    /// </summary>
    internal class DelayedTask : ITask
    {
        private readonly Action _action;
        private readonly TimeSpan _delayedTime;
        private Timer _timer;

        public DelayedTask(Action action, TimeSpan delayedTime)
        {
            _action = action ?? throw new ArgumentNullException(nameof(action));
            _delayedTime = delayedTime < TimeSpan.Zero ? TimeSpan.Zero : delayedTime;
            Id = Guid.NewGuid().ToString();
        }

        public bool IsRunning { get; private set; }

        public string Id { get; private set; }

        public void Run()
        {
            if (IsRunning)
                return;
            IsRunning = true;
            _timer = new Timer(OnTimer, null, _delayedTime, Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            IsRunning = false;
            _timer?.Dispose();
            _timer = null;
        }

        private void OnTimer(object state)
        {
            if (!IsRunning)
                return;
            Stop();
            _action();
        }
    }
}
