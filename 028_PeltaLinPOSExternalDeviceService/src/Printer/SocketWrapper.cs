/*
 * Wraps one TCP socket for network printing, with an integer status shared through Interlocked
 * calls so that concurrent callers can claim, return and retire it. ConnectForUsed opens the
 * socket once and hands it out already claimed. Later callers claim it through WaitForUsed, and
 * Dispose hands it back and pulses waiters. CheckFree lets a sweeper retire a socket that has sat
 * idle too long or lost its link, and ReleaseSocket closes it. Status values: -2 new, -1
 * connecting, 1 in use, 0 free, 2 released, 3 closed by the system.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Net.Sockets;
using System.Threading;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public class SocketWrapper : IDisposable
    {
        /// <summary>
        /// Static, so every wrapper shares one wait/pulse monitor; a woken waiter rechecks its own
        /// wrapper's status through Use.
        /// </summary>
        private static readonly object lockObj = new object();
        private Socket socket;
        private int status;
        /// <summary>
        /// Tick stamp of the last claim, connect or return, compared against the idle timeout in
        /// CheckFree.
        /// </summary>
        private int lastTicks;

        internal SocketWrapper()
        {
            this.status = -2;
        }

        void DoEndConnect(IAsyncResult ar)
        {
            try
            {
                Socket t = ar.AsyncState as Socket;
                if (t != null)
                    t.EndConnect(ar);
            }
            catch (Exception exection)
            {
                LoggerFactory.GetLogger().ErrorAsync("网络打印出错啦！", exection);
            }
        }

        /// <summary>
        /// check socket is available
        /// </summary>
        /// <returns>1:true, -1:false, 2:reconnect</returns>
        int Use()
        {
            // Claims the socket only if it is free (0 to 1); other states are only read.
            int prevStatus = Interlocked.CompareExchange(ref this.status, 1, 0);
            if (!socket.Connected)
                return -1;

            switch (prevStatus)
            {
                case 0:
                    return 1;
                case 2:
                    return -1;
                case 3:
                    return 2;
                default:
                    // Status 1 (in use) or -1 (connecting) returns 0, which tells WaitForUsed to
                    // wait and retry.
                    return 0;
            }
        }

        internal int WaitForUsed()
        {
            int result = Use();
            if (result == 0)
            {
                int iWaiting = 0;
                lock (lockObj)
                {
                    do
                    {
                        // Waits up to 500 ms per pass; iWaiting runs 0 to 4, giving at most five
                        // passes, about 2.5 s, before 0 is returned.
                        Monitor.Wait(lockObj, 500);
                        result = Use();
                        if (result != 0)
                            break;
                    } while (iWaiting++ < 4);
                }
            }
            if (result == 1)
                lastTicks = Environment.TickCount;
            return result;
        }

        internal void Notify()
        {
            lock (lockObj)
            {
                // Wakes a single waiter on the shared monitor.
                Monitor.Pulse(lockObj);
            }
        }

        internal void ReleaseSocket(bool systemClosed)
        {
            Interlocked.Exchange(ref this.status, systemClosed ? 3 : 2);
            if (socket != null)
            {
                try
                {
                    socket.Close();
                }
                catch (Exception exception)
                {
                    LoggerFactory.GetLogger().ErrorAsync("网络打印出错：连线释放出现异常。", exception);
                }
            }
        }

        internal bool ConnectForUsed(string address, int port, int millisecondTimeout)
        {
            bool connected = true;
            // Only the first call on a new wrapper connects; any later call skips this block and
            // returns true without touching the socket.
            if (Interlocked.CompareExchange(ref this.status, -1, -2) == -2)
            {
                try
                {
                    lastTicks = Environment.TickCount;
                    socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    IAsyncResult ar = socket.BeginConnect(address, port, DoEndConnect, socket);

                    if (ar.AsyncWaitHandle.WaitOne(millisecondTimeout))
                        connected = socket.Connected;
                    else
                    {
                        connected = false;
                        LoggerFactory.GetLogger().ErrorAsync(string.Format("网络打印出错：连接“{0}:{1}”超时。",address , port));
                    }
                }
                catch (Exception exception)
                {
                    connected = false;
                    LoggerFactory.GetLogger().ErrorAsync("网络打印出错啦！", exception);
                }
                // The status must still be -1; if another call changed it, or the connect failed,
                // the socket is released with status 2.
                if (connected && Interlocked.CompareExchange(ref this.status, 1, -1) == -1)
                    lastTicks = Environment.TickCount;
                else
                    ReleaseSocket(false);
            }

            return connected;
        }

        /// <summary>
        /// is occupied too long.
        /// </summary>
        internal bool CheckFree(int curTicks, int timeoutTicks)
        {
            // TickCount differences stay correct across wraparound in unchecked arithmetic, e.g.
            // lastTicks 1000, curTicks 7000, timeout 5000 gives 6000 > 5000.
            if ((curTicks - lastTicks > timeoutTicks) || (socket != null && !socket.Connected))
            {
                int prevStatus = Interlocked.CompareExchange(ref this.status, 2, 0);
                // True when this call retired a free socket or it was already released; a socket
                // in use is never taken.
                return prevStatus == 0 || prevStatus == 2;
            }

            return false;
        }

        public bool IsConnected
        {
            // Masking bit 0 accepts only status 0 or 1; -1, 2 and 3 leave other bits set.
            get { return (status & ~1) == 0 && socket.Connected; }
        }

        public Socket Socket
        {
            get { return socket; }
        }
        #region IDisposable Members

        public void Dispose()
        {
            // Only a claimed socket goes back to free, and the stamp restarts its idle time.
            if (Interlocked.CompareExchange(ref this.status, 0, 1) == 1)
                lastTicks = Environment.TickCount;
            Notify();
        }

        #endregion
    }
}
