/*
 * Sends printer-ready bytes straight to a Windows print spooler queue. A RawPrinter subclass
 * builds the bytes in GetPrintData, and Print hands them to RawPrinterHelper.SendBytesToPrinter.
 * That method copies byte arrays into unmanaged memory and runs the winspool sequence: open
 * printer, start document, start page, write, end page, end document, close printer. Every spool
 * job from every printer passes through one static RawPrintLock, which runs the jobs one at a time
 * and spaces them out. The helper also lists installed printers for the Premise check and lazily
 * creates one shared LocalPrintServer for looking up queues by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Drawing.Printing;
using System.Threading;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    /// <summary>
    /// Base for adapters whose subclasses build the complete byte stream themselves; PrinterName
    /// has to be set before Premise can pass.
    /// </summary>
    public abstract class RawPrinter : BasePrinter, IPrintAdapter
    {
        /// <summary>
        /// Returns the exact bytes to spool for the task; returning null makes Print report failure
        /// without opening the printer.
        /// </summary>
        protected abstract Byte[] GetPrintData(PrintTask printTask);
        public RawPrinter(PrintAdapterType adapterType)
            : base(adapterType)
        {
        }
        
        public String PrinterName { get; protected internal set; }
        /// <summary>
        /// Accepts the task only when a printer name is set and it equals, by exact case-sensitive
        /// comparison, one of the installed printer names, which are queried afresh on every call.
        /// </summary>
        public virtual Boolean Premise(PrintAction printAction)
        {
            if (String.IsNullOrEmpty(this.PrinterName))
            {
                return false;
            }
            if (!RawPrinterHelper.PrinterNames.Contains(this.PrinterName))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// msg stays empty on every path, so the cause of a failure shows only in the log. The
        /// spooler shows the job as "Raw Print Task:" plus the task id, and the result is true only
        /// when the write and all three closing calls succeed.
        /// </summary>
        public virtual bool Print(IPrintTaskQueue queue, PrintTask printTask, out String msg)
        {
            msg = "";
            var data = this.GetPrintData(printTask);
            if (data == null)
            {
                return false;
            }
            return RawPrinterHelper.SendBytesToPrinter(this.PrinterName, "Raw Print Task:" + printTask.Id, data);
        }

        /// <summary>
        /// Joins the full type name and the printer name with no separator, so adapters of one type
        /// on different printers get different ids.
        /// </summary>
        public override string GetPrintAdapterId()
        {
            return GetType().FullName + this.PrinterName;
        }
    }

    /// <summary>
    /// Static wrapper over the winspool API; its methods share the throttle and print server fields
    /// declared near the end of the class.
    /// </summary>
    public class RawPrinterHelper
    {
        // Structure and API declarions:
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public class DOCINFOA
        {
            /// <summary>
            /// Field order and ANSI string marshalling must match the native DOC_INFO_1 layout
            /// (document name, output file, data type) that StartDocPrinterA reads at level 1; a
            /// null pOutputFile sends the job to the printer rather than to a file.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public String pDocName;
            [MarshalAs(UnmanagedType.LPStr)]
            public String pOutputFile;
            [MarshalAs(UnmanagedType.LPStr)]
            public String pDataType;
        }
        #region ----- GDI API -----


        /// <summary>
        /// 打开对应打印机
        /// </summary>
        /// <param name="szPrinter"></param>
        /// <param name="hPrinter">返回打印机句柄</param>
        /// <param name="pd"></param>
        /// <returns>返回操作是否成功</returns>
        [DllImport("winspool.Drv", EntryPoint = "OpenPrinterA", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool OpenPrinter([MarshalAs(UnmanagedType.LPStr)]String szPrinter, out IntPtr hPrinter, IntPtr pd);

        /// <summary>
        /// 关闭打印机
        /// </summary>
        /// <param name="hPrinter"></param>
        /// <returns>返回操作是否成功</returns>
        [DllImport("winspool.Drv", EntryPoint = "ClosePrinter", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool ClosePrinter(IntPtr hPrinter);

        /// <summary>
        /// 在某一打印机上开始打印
        /// </summary>
        /// <param name="hPrinter"></param>
        /// <param name="level"></param>
        /// <param name="di"></param>
        /// <returns></returns>
        [DllImport("winspool.Drv", EntryPoint = "StartDocPrinterA", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool StartDocPrinter(IntPtr hPrinter, Int32 level, [In, MarshalAs(UnmanagedType.LPStruct)] DOCINFOA di);

        /// <summary>
        /// 结束打印
        /// </summary>
        /// <param name="hPrinter"></param>
        /// <returns></returns>
        [DllImport("winspool.Drv", EntryPoint = "EndDocPrinter", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool EndDocPrinter(IntPtr hPrinter);

        /// <summary>
        /// 让打印机走纸，开始下一页打印。
        /// </summary>
        /// <param name="hPrinter"></param>
        /// <returns></returns>
        [DllImport("winspool.Drv", EntryPoint = "StartPagePrinter", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool StartPagePrinter(IntPtr hPrinter);

        /// <summary>
        /// 结束当前页的打印
        /// </summary>
        /// <param name="hPrinter"></param>
        /// <returns></returns>
        [DllImport("winspool.Drv", EntryPoint = "EndPagePrinter", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool EndPagePrinter(IntPtr hPrinter);

        /// <summary>
        /// 将数据发送到打印机
        /// </summary>
        /// <param name="hPrinter">打印机句柄</param>
        /// <param name="pBytes">数据指针</param>
        /// <param name="dwCount">数量</param>
        /// <param name="dwWritten">写入的数量</param>
        /// <returns></returns>
        [DllImport("winspool.Drv", EntryPoint = "WritePrinter", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool WritePrinter(IntPtr hPrinter, IntPtr pBytes, Int32 dwCount, out Int32 dwWritten);

        /// <summary>
        /// 把内存中的字节流发送到打印机
        /// </summary>
        /// <param name="szPrinterName"></param>
        /// <param name="docName"></param>
        /// <param name="pBytes"></param>
        /// <param name="dwCount"></param>
        /// <returns></returns>
        public static Boolean SendBytesToPrinter(String szPrinterName, String docName, IntPtr pBytes, Int32 dwCount)
        {
            Int32 dwError = 0, dwWritten = 0;
            IntPtr hPrinter = new IntPtr(0);
            DOCINFOA di = new DOCINFOA();
            Boolean bSuccess = false; // Assume failure unless you specifically succeed.
            // A null or empty docName falls back to a fixed default title.
            di.pDocName = !String.IsNullOrEmpty(docName) ? docName : "My C#.NET RAW Document";
            // RAW makes the spooler pass the bytes through unchanged, so they must already be in
            // the printer's own command language.
            di.pDataType = "RAW";
            // Each End or Close call below runs only if its matching Start or Open call succeeded,
            // so a failed step leaves the later flags false.
            bool isEndPagePrinter = false;
            bool isEndDocPrinter = false;
            bool isClosePrinter = false;
            // Open the printer.
            rawLock.Lock(() =>
            {
                // This lambda runs inside the shared throttle, so only one raw job at a time,
                // across all printers, gets this far.
                LoggerFactory.GetLogger().InfoAsync(String.Format("[Raw Print Start]【{0}：{1}】开始打印。。。", szPrinterName, docName));
                // Normalize returns the name in Unicode form C; the ANSI marshalling then converts
                // it for OpenPrinterA.
                if (OpenPrinter(szPrinterName.Normalize(), out hPrinter, IntPtr.Zero))
                {
                    // Start a document.
                    if (StartDocPrinter(hPrinter, 1, di))
                    {
                        // Start a page.
                        if (StartPagePrinter(hPrinter))
                        {
                            // Write your bytes.
                            bSuccess = WritePrinter(hPrinter, pBytes, dwCount, out dwWritten);
                            // EndPagePrinter runs whether or not the write succeeded, closing the
                            // page that StartPagePrinter opened; EndDocPrinter and ClosePrinter
                            // follow the same rule for their own start calls.
                            isEndPagePrinter = EndPagePrinter(hPrinter);
                        }
                        isEndDocPrinter = EndDocPrinter(hPrinter);
                    }
                    isClosePrinter = ClosePrinter(hPrinter);
                }
                // If you did not succeed, GetLastError may give you a clue as to why not.
                String logMessage = null;
                // A failed write or any failed earlier step leaves bSuccess false and is logged
                // with the code from Marshal.GetLastWin32Error, which holds the error of the
                // latest import call made on this thread.
                if (!bSuccess)
                {
                    dwError = Marshal.GetLastWin32Error();
                    logMessage = String.Format("[Raw Print Error]【{0}：{1}】打印失败，错误码：{2}", szPrinterName, docName, dwError);
                }
                else
                {
                    // A short write is logged as an error but does not change the returned value.
                    if (dwWritten < dwCount)
                    {
                        logMessage = String.Format("[Raw Print Error]【{0}：{1}】数据没有完全写入打印队列，计划写入：{2}，实际写入：{3}", szPrinterName, docName, dwCount, dwWritten);
                    }
                    // When a short write and a closing failure both occur, the two messages are
                    // joined with a line break into one error entry.
                    if (!isEndPagePrinter || !isEndDocPrinter || !isClosePrinter)
                    {
                        String subLogMessage = String.Format("[Raw Print Error]【{0}：{1}】写入打印队列成功，但是，结束打印失败：EndPagePrinter-{2}，EndDocPrinter-{3}，ClosePrinter-{4}", szPrinterName, docName, isEndPagePrinter, isEndDocPrinter, isClosePrinter);
                        if (logMessage == null)
                        {
                            logMessage = subLogMessage;
                        }
                        else
                        {
                            logMessage += "\r\n" + subLogMessage;
                        }
                    }
                }
                // After the start entry, each job writes exactly one more log entry: an error if
                // any problem was found, otherwise a success line with all four flags.
                if (logMessage != null)
                {
                    LoggerFactory.GetLogger().ErrorAsync(logMessage);
                }
                else
                {
                    LoggerFactory.GetLogger().InfoAsync(String.Format("[Raw Print Success]【{0}：{1}】打印数据写入，状态值（success:{2}, isEndPagePrinter:{3},isEndDocPrinter:{4},isClosePrinter:{5}）", szPrinterName, docName, bSuccess, isEndPagePrinter, isEndDocPrinter, isClosePrinter));
                }
            });
            // Non-short-circuit & combines the flags; for example, a successful write whose
            // EndDocPrinter call failed still returns false.
            return bSuccess & isEndPagePrinter & isEndDocPrinter & isClosePrinter;
        }
        #endregion

        /// <summary>
        /// 将文件中的数据发送到打印机
        /// </summary>
        /// <param name="szPrinterName"></param>
        /// <param name="szFileName"></param>
        /// <returns></returns>
        public static bool SendFileToPrinter(String szPrinterName, String szFileName)
        {
            // FileMode.Open throws if the file does not exist, and the exception reaches the
            // caller. The whole file is read into memory, and Convert.ToInt32 throws
            // OverflowException for files of 2 GB or more.
            using (System.IO.FileStream fs = new System.IO.FileStream(szFileName, System.IO.FileMode.Open))
            using (System.IO.BinaryReader br = new System.IO.BinaryReader(fs))
            {
                Byte[] bytes = new Byte[fs.Length];

                IntPtr pUnmanagedBytes = new IntPtr(0);
                // Get the number of bytes in the file.
                Int32 nLen = Convert.ToInt32(fs.Length);
                // Read the contents of the file into the array.
                bytes = br.ReadBytes(nLen);
                // Allocate some unmanaged memory for those bytes.
                pUnmanagedBytes = Marshal.AllocCoTaskMem(nLen);
                // Copy the managed byte array into the unmanaged array.
                Marshal.Copy(bytes, 0, pUnmanagedBytes, nLen);
                // Send the unmanaged bytes to the printer.
                Boolean bSuccess = SendBytesToPrinter(szPrinterName, null, pUnmanagedBytes, nLen);
                // Free the unmanaged memory that you allocated earlier.
                Marshal.FreeCoTaskMem(pUnmanagedBytes);
                return bSuccess;
            }
        }

        /// <summary>
        /// Copies the managed array to unmanaged memory because WritePrinter takes a raw pointer; a
        /// null array throws NullReferenceException at bytes.Length.
        /// </summary>
        public static Boolean SendBytesToPrinter(String szPrinterName, String docName, Byte[] bytes)
        {
            IntPtr pUnmanagedBytes = new IntPtr(0);
            int nLen = bytes.Length;
            // Allocate some unmanaged memory for those bytes.
            pUnmanagedBytes = Marshal.AllocCoTaskMem(nLen);
            // Copy the managed byte array into the unmanaged array.
            Marshal.Copy(bytes, 0, pUnmanagedBytes, nLen);
            // Send the unmanaged bytes to the printer.
            Boolean bSuccess = SendBytesToPrinter(szPrinterName, docName, pUnmanagedBytes, nLen);
            // Free the unmanaged memory that you allocated earlier.
            Marshal.FreeCoTaskMem(pUnmanagedBytes);
            return bSuccess;
        }

        /// <summary>
        /// Passes a null document name, so the job appears under the default title.
        /// </summary>
        public static Boolean SendBytesToPrinter(String szPrinterName, Byte[] bytes)
        {
            return SendBytesToPrinter(szPrinterName, null, bytes);
        }

        /// <summary>
        /// 将字符串发送到打印机
        /// </summary>
        /// <param name="szPrinterName"></param>
        /// <param name="szString"></param>
        /// <returns></returns>
        public static Boolean SendStringToPrinter(String szPrinterName, String szString)
        {
            // The count adds one for the terminating null byte that StringToCoTaskMemAnsi writes,
            // so that byte is sent too; for example, "AB" gives 2 + 1 = 3 bytes.
            IntPtr pBytes;
            Int32 dwCount;
            // How many characters are in the string?
            dwCount = System.Text.Encoding.Default.GetByteCount(szString) + 1;
            // Assume that the printer is expecting ANSI text, and then convert
            // the string to ANSI text.
            pBytes = Marshal.StringToCoTaskMemAnsi(szString);
            // Send the converted ANSI string to the printer.
            SendBytesToPrinter(szPrinterName, null, pBytes, dwCount);
            Marshal.FreeCoTaskMem(pBytes);
            return true;
        }

        // RAW打印队列
        // 曾发现打印有遗漏执行，发生过：较快的发送了1和2，然后较慢的发送了，被特殊指令打印过的3；可能和批量后台打印有点关系
        private static RawPrintLock rawLock = new RawPrintLock();

        /// <summary>
        /// Reads the spooler's installed printer list on each access; nothing is cached.
        /// </summary>
        public static IEnumerable<String> PrinterNames
        {
            get
            {
                return PrinterSettings.InstalledPrinters.Cast<string>();
            }
        }

        //获取真实的打印机打印队列。用来检测打印机是否处于错误状态。
        private static volatile System.Printing.LocalPrintServer s_LocalPrintServer = null;

        /// <summary>
        /// Guards the one-time creation of s_LocalPrintServer; the field is volatile so the
        /// unlocked null check in GetPrintQueue sees a fully built instance.
        /// </summary>
        private static object s_ObjLock = new object();

        /// <summary>
        /// 返回需要监控的打印机队列
        /// </summary>
        /// <param name="printerName"></param>
        /// <returns></returns>
        public static System.Printing.PrintQueue GetPrintQueue(String printerName)
        {
            // Double-checked locking: once the server exists, later calls skip the lock, and the
            // inner check stops two racing first callers from each creating one.
            if (s_LocalPrintServer == null)
            {
                lock (s_ObjLock)
                {
                    if (s_LocalPrintServer == null)
                    {
                        s_LocalPrintServer = new System.Printing.LocalPrintServer();
                    }
                }
            }
            // Looks up the named queue on the shared server on every call.
            return s_LocalPrintServer.GetPrintQueue(printerName);
        }
    }

    // 检查打印太快，导致打印机打印顺序不定问题
    // 目前发现：打印机发送指令太快，会导致针对同一打印机指令的处理逻辑并不是线性的。有时候后发的指令会先处理
    // 由于是公用打印系统，合理推测系统可能采取了缓存、定时批量打印等方式，实际上打印和发送到打印队列是不同的过程
    // 所以，在这里做一个记录，控制RAW打印的频率应该不得高于：4次/2秒
    internal class RawPrintLock
    {
        /// <summary>
        /// Minimum gap in milliseconds between the most recent job and the next one.
        /// </summary>
        private const Int32 CT_Interval = 400;
        private const Int32 CT_CountInPeriod = 4;
        private const Int32 CT_TickInPeriod = 2000;

        /// <summary>
        /// Completion times from Environment.TickCount, newest at First and oldest at Last; the
        /// finally block keeps at most CT_CountInPeriod entries.
        /// </summary>
        private LinkedList<Int32> tickQueue = new LinkedList<int>();
        public void Lock(Action action)
        {
            // Every caller is serialised on this lock, and the sleep below happens while the lock
            // is held, so other callers queue up behind it.
            lock (this.tickQueue)
            {
                if (this.tickQueue.Count > 0)
                {
                    Int32 nowTick = Environment.TickCount;
                    Int32 sleepTicks;
                    // Drops entries from the oldest end until the oldest remaining one is no more
                    // than 2000 ms old; an entry with a negative age is dropped too rather than
                    // counted.
                    do
                    {
                        // 解决TickCount溢出回绕后差值为负的问题
                        Int32 remain = nowTick - this.tickQueue.Last.Value;
                        if (remain >= 0 && remain <= CT_TickInPeriod)
                        {
                            break;
                        }
                        this.tickQueue.RemoveLast();
                    } while (this.tickQueue.Count > 0);
                    sleepTicks = -1;
                    // With four jobs inside the window, waits until the oldest one is 2000 ms old;
                    // for entries 1500, 1000, 500 and 0 with now = 1600, that is 2000 + 0 - 1600 =
                    // 400 ms.
                    if (this.tickQueue.Count >= CT_CountInPeriod)
                    {
                        sleepTicks = CT_TickInPeriod + this.tickQueue.Last.Value - nowTick;
                    }
                    // The newest job also enforces the 400 ms gap, and the longer of the two waits
                    // wins; in the same example the newest entry gives 400 + 1500 - 1600 = 300, so
                    // the sleep stays 400 ms.
                    if (this.tickQueue.Count > 0)
                    {
                        Int32 remain = nowTick - this.tickQueue.First.Value;
                        if (remain >= 0 && remain < CT_Interval)
                        {
                            Int32 checkTicks = CT_Interval + this.tickQueue.First.Value - nowTick;
                            if (sleepTicks < checkTicks)
                            {
                                sleepTicks = checkTicks;
                            }
                        }
                    }
                    if (sleepTicks > 0)
                    {
                        Thread.Sleep(sleepTicks);
                    }
                }
                // Any exception from the action reaches the caller after the finally block has
                // recorded the time.
                try
                {
                    action();
                }
                finally
                {
                    // Times are taken after the action finishes, so gaps run from the end of one
                    // job to the start of the next; trimming before AddFirst keeps the list at
                    // four entries or fewer.
                    if (this.tickQueue.Count >= CT_CountInPeriod)
                    {
                        this.tickQueue.RemoveLast();
                    }
                    this.tickQueue.AddFirst(Environment.TickCount);
                }
            }
        }
    }
}
