/*
 * Routes the program's diagnostic text into size-limited, rotating log files under a Logs folder.
 * LogUtils is the static entry point: it formats messages and forwards them to a lazily created
 * shared LogFile named "PosCameraControl", which it takes from a case-insensitive cache of LogFile
 * objects keyed by file name. LogTrace collects pieces of text in memory, and EndLog writes them
 * out as a single entry. LogFile serializes writes on its own monitor and keeps a file handle open
 * between writes. Before each write it checks the file's size and, if needed, shifts existing
 * files to numbered backups.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;

namespace PosCamera.Comm
{
    internal static class LogUtils
    {
        private static readonly object instanceLock = new object();
        private static LogFile instance;
        /// <summary>
        /// Double-checked creation, so only the first caller builds the shared log; it comes from
        /// CheckLog, so it is the same object that CheckLog("PosCameraControl") returns.
        /// </summary>
        private static LogFile Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (instanceLock)
                    {
                        if (instance == null)
                            instance = CheckLog("PosCameraControl");
                    }
                }
                return instance;
            }
        }
        /// <summary>
        /// When logging is disabled the returned trace has no buffer and ignores its input, so
        /// callers can use it without checking.
        /// </summary>
        public static LogTrace BeginLog()
        {
            return new LogTrace(enableLog);
        }

        public static void EndLog(LogTrace trace)
        {
            if (enableLog) LogInfo(trace.ToString());
        }

        public static void LogHeadInfo(string head, string message, params object[] messageArgus)
        {
            if (enableLog)
            {
                // string.Format runs only when arguments are passed, so a message with literal
                // braces and no arguments is written unchanged.
                if (messageArgus != null && messageArgus.Length > 0) message = string.Format(message, messageArgus);
                message = head + message;
                Instance.LogInfo(message);
            }
        }
        public static void LogInfo(string message, params object[] messageArgus)
        {
            if (enableLog)
            {
                if (messageArgus != null && messageArgus.Length > 0) message = string.Format(message, messageArgus);
                Instance.LogInfo(message);
            }
        }
        public static void LogHeadInfoWithTrace(string head, string message, params object[] messageArgus)
        {
            if (enableLog)
            {
                if (messageArgus != null && messageArgus.Length > 0) message = string.Format(message, messageArgus);
                // The call stack at this point is appended directly after the message, with no
                // separator.
                message = head + message + new System.Diagnostics.StackTrace().ToString();
                Instance.LogInfo(message);
            }
        }
        public static void LogInfoWithTrace(string message, params object[] messageArgus)
        {
            if (enableLog)
            {
                if (messageArgus != null && messageArgus.Length > 0) message = string.Format(message, messageArgus);
                message += new System.Diagnostics.StackTrace().ToString();
                Instance.LogInfo(message);
            }
        }
        public static void LogError(Exception error)
        {
            if (enableLog) Instance.LogError(error);
        }
        public static void LogError(Exception error, string title, params object[] titleArgus)
        {
            if (enableLog)
            {
                if (titleArgus != null && titleArgus.Length > 0) title = string.Format(title, titleArgus);
                Instance.LogError(title, error);
            }
        }

        /// <summary>
        /// Walks the InnerException chain and writes it innermost first, so the outermost exception
        /// comes last under the "[Exception]" label. For example, an IOException wrapping a
        /// FileNotFoundException gives "[Inner Exception]FileNotFoundException..." followed by
        /// "[Exception]IOException...".
        /// </summary>
        public static string GetErrorTrace(Exception error)
        {
            if (error == null) throw new ArgumentNullException("error");
            List<Exception> es = new List<Exception>();
            Exception cur = error;
            while (cur != null)
            {
                es.Add(cur);
                cur = cur.InnerException;
            }
            StringBuilder sb = new StringBuilder(1024);
            for (int i = es.Count - 1; i >= 0; i--)
            {
                Exception e = es[i];
                if (i == 0)
                    sb.AppendFormat("[Exception]{0}: {1}\r\n{2}", e.GetType().Name, e.Message, e.StackTrace);
                else
                    sb.AppendFormat("[Inner Exception]{0}: {1}\r\n{2}\r\n", e.GetType().Name, e.Message, e.StackTrace);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Caches one LogFile per normalized name. Case is ignored, so "Foo" and "foo" share a file
        /// object and its lock.
        /// </summary>
        private static Dictionary<string, LogFile> fileDic = new Dictionary<string, LogFile>(StringComparer.OrdinalIgnoreCase);
        private static System.Threading.ReaderWriterLock fileLock = new System.Threading.ReaderWriterLock();
        public static LogFile CreateHandler(string fileName)
        {
            return new LogFile(DefaultPath, fileName);
        }

        /// <summary>
        /// Normalizes the name by removing one leading backslash and a trailing ".log" in any case,
        /// so "\Foo.log" and "foo" both map to the cached entry for "Foo". An empty or null name
        /// throws.
        /// </summary>
        public static LogFile CheckLog(string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) throw new ArgumentNullException("fileName");
            int prefix = 0;
            int suffix = 0;
            if (fileName[0] == '\\') prefix = 1;
            if (fileName.EndsWith(".log", StringComparison.OrdinalIgnoreCase)) suffix = 4;
            if (prefix > 0 || suffix > 0) fileName = fileName.Substring(prefix, fileName.Length - prefix - suffix);

            fileLock.AcquireReaderLock(-1);
            try
            {
                LogFile log = null;
                if (!fileDic.TryGetValue(fileName, out log))
                {
                    // The lookup runs under the reader lock, which is upgraded only on a miss and
                    // downgraded again so that the outer finally can release it as a reader lock.
                    System.Threading.LockCookie cookie = fileLock.UpgradeToWriterLock(-1);
                    try
                    {
                        log = new LogFile(DefaultPath, fileName);
                        fileDic[fileName] = log;
                    }
                    finally
                    {
                        fileLock.DowngradeFromWriterLock(ref cookie);
                    }
                }
                return log;
            }
            finally
            {
                fileLock.ReleaseReaderLock();
            }
        }
        public static void ReleaseFileHolding()
        {
            if (enableLog) Instance.ReleaseHolding();
        }

        private static string defaultPath;
        private static string defaultWebPath;
        /// <summary>
        /// A value that has been set wins. Otherwise the path falls back to "Logs" under the
        /// current directory, which is computed once. CompareExchange keeps the first value stored
        /// if several threads race.
        /// </summary>
        public static string DefaultPath
        {
            get
            {
                if (defaultPath == null)
                {
                    if (defaultWebPath == null)
                         System.Threading.Interlocked.CompareExchange(ref defaultWebPath, Path.Combine(BinPath, "Logs"), null);
                    return defaultWebPath;
                }
                return defaultPath;
            }
            set
            {
                defaultPath = value;
            }
        }

        public static string BinPath
        {
            // This is the process working directory, not necessarily the executable's folder, so
            // the log location follows whatever directory the process was started in.
            get { return Environment.CurrentDirectory; }
        }

        /// <summary>
        /// Every public logging call checks this flag first. It is readonly and true, so logging is
        /// always active here.
        /// </summary>
        private static readonly bool enableLog = true;
    }

    /// <summary>
    /// Accumulates text in memory with no separators or timestamps. Nothing is written to disk
    /// until LogUtils.EndLog writes the whole buffer as a single info entry.
    /// </summary>
    internal class LogTrace
    {
        StringBuilder sb = null;
        internal LogTrace(bool enable)
        {
            if (enable) sb = new StringBuilder();
        }

        public void LogInfo(string message, params object[] messageArgus)
        {
            if (sb != null)
            {
                if (messageArgus != null && messageArgus.Length > 0) message = string.Format(message, messageArgus);
                sb.Append(message);
            }
        }

        public override string ToString()
        {
            return sb != null ? sb.ToString() : string.Empty;
        }
    }

    internal sealed class LogFile : IDisposable
    {
        /// <summary>
        /// The smaller limit applies to the first size check after the day changes, so an older
        /// file above 10MB is rotated on a new day even though it is under the 50MB per-file limit.
        /// </summary>
        private const int maxSizeOnDay = 10 * 1024 * 1024; // 10MB
        private const int maxSizeOnFile = 50 * 1024 * 1024;// 50MB

        private long sizeLimitOnDay;
        private long sizeLimitOnFile;
        private string dir;
        private string fileName;
        private string fileExt;
        private FileStream stream;
        private StreamWriter writer;
        private object lockObj = new object();
        /// <summary>
        /// Holds the day-of-year last seen for the current file. A value of 0 means it has not been
        /// read from disk yet, and -1 marks the object as disposed.
        /// </summary>
        private int lastCheck = 0;

        /// <summary>
        /// The file name is split into a base name and an extension, which defaults to ".log". For
        /// example, "Foo" becomes "Foo" and ".log", and "Foo.txt" becomes "Foo" and ".txt". Backups
        /// are then named Foo_1.log, Foo_2.log and so on.
        /// </summary>
        public LogFile(string dir, string fileName, int sizeLimitOnDay, int sizeLimitOnFile)
        {
            this.dir = dir;
            this.fileExt = Path.GetExtension(fileName);
            if (string.IsNullOrEmpty(this.fileExt))
            {
                this.fileExt = ".log";
                this.fileName = fileName;
            }
            else
                this.fileName = fileName.Substring(0, fileName.Length - this.fileExt.Length);
            this.sizeLimitOnDay = sizeLimitOnDay;
            this.sizeLimitOnFile = sizeLimitOnFile;
        }
        public LogFile(string dir, string fileName)
            : this(dir, fileName, maxSizeOnDay, maxSizeOnFile)
        {
        }

        private void Lock()
        {
            System.Threading.Monitor.Enter(lockObj);
        }
        private void Unlock()
        {
            System.Threading.Monitor.Exit(lockObj);
        }

        private int GetTimeCheck(DateTime time)
        {
            return time.DayOfYear;
        }
        private int GetCurrentCheck()
        {
            DateTime now = DateTime.Now;
            return now.Year << 10 + now.DayOfYear;
        }
        private string GetPath(int tag)
        {
            // Tag 0 is the live file, and tags 1 to 9 are backups, with higher numbers being
            // older.
            string name = tag == 0 ?
                string.Format("{0}{1}", fileName, fileExt) :
                string.Format("{0}_{1}{2}", fileName, tag, fileExt);
            return Path.Combine(dir, name);
        }

        /// <summary>
        /// Decides whether to rotate and performs the rotation. The disposed check throws before
        /// the try block. Any error after that is swallowed, so a failed rotation does not block
        /// logging.
        /// </summary>
        private void CheckFileSize()
        {
            if (lastCheck == -1)
                throw new ObjectDisposedException("LogHelper", string.Format("The LogHelper with '{0}' has disposed", GetPath(0)));
            try
            {
                int now = GetTimeCheck(DateTime.Now);
                string curPath = null;
                // On first use the day is taken from the existing file's creation time. If there
                // is no file, there is nothing to rotate.
                if (lastCheck == 0)
                {
                    curPath = GetPath(0);
                    if (File.Exists(curPath))
                    {
                        FileInfo info = new FileInfo(curPath);
                        lastCheck = GetTimeCheck(info.CreationTime);
                    }
                    else
                        return;
                }
                long fileSize = 0;
                if (stream != null)
                    fileSize = stream.Length;
                else
                {
                    if (curPath == null) curPath = GetPath(0);
                    if (File.Exists(curPath))
                    {
                        FileInfo info = new FileInfo(curPath);
                        fileSize = info.Length;
                    }
                    else
                        return;
                }

                bool overSize;
                // Only the day-of-year is compared, so the same day in a different year counts as
                // unchanged.
                if (lastCheck != now)
                {
                    overSize = fileSize > sizeLimitOnDay;
                    lastCheck = now;
                }
                else
                {
                    overSize = fileSize > sizeLimitOnFile;
                }
                if (overSize)
                {
                    // The open handle must be closed before the live file can be renamed.
                    // CheckWriter then opens a new live file.
                    CheckClosed();

                    int i = 1;
                    // Finds the first unused backup slot from 1 to 9. If all nine slots exist, the
                    // oldest backup (slot 9) is deleted and reused.
                    for (; i < 10; i++)
                    {
                        if (!File.Exists(GetPath(i)))
                        {
                            break;
                        }
                    }
                    string moveToPath;
                    if (i == 10)
                    {
                        moveToPath = GetPath(9);
                        File.Delete(moveToPath);
                        i--;
                    }
                    else
                        moveToPath = GetPath(i);
                    // Shifts the files up by one slot, starting from the top. For example, with
                    // Foo, Foo_1 and Foo_2 present, i is 3, so Foo_2 moves to Foo_3, Foo_1 to
                    // Foo_2, and Foo to Foo_1.
                    for (; i > 0; i--)
                    {
                        string moveFromPath = GetPath(i - 1);
                        File.Move(moveFromPath, moveToPath);
                        moveToPath = moveFromPath;
                    }
                }
            }
            catch
            {}
        }

        private void CheckWriter()
        {
            // The size check must come before the file is opened, so that a rotation closes the
            // old handle and the writer below reopens a fresh live file.
            CheckFileSize();
            if (writer == null)
            {
                string filePath = GetPath(0);
                bool exists = File.Exists(filePath);
                if (!exists)
                {
                    string dir = Path.GetDirectoryName(filePath);
                    if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                }

                // The file is shared for reading and writing so other processes can read or write
                // it while it is held. The position is set to the end so each write appends.
                stream = new FileStream(filePath,
                    FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite,
                    2 * 1024);
                stream.Position = stream.Length;
                writer = new StreamWriter(stream, Encoding.UTF8);
                // A header line with the creation time is written only into a file that this call
                // created.
                if (!exists)
                {
                    writer.WriteLine(string.Format("---------------------------The file created on {0}---------------------------",
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                }
            }
        }

        private void CheckClosed()
        {
            if (writer != null)
            {
                writer.Close();
                writer = null;
                stream.Close();
                stream = null;
            }
        }

        /// <summary>
        /// Called under the instance lock so entries from different threads do not interleave. Each
        /// entry is preceded by two blank lines. Both the writer and the stream are flushed so the
        /// entry reaches the file before the lock is released.
        /// </summary>
        private void WriteLog(string content)
        {
            Lock();
            try
            {
                CheckWriter();
                writer.WriteLine();
                writer.WriteLine();
                writer.WriteLine(content);
                writer.Flush();
                stream.Flush();
            }
            finally
            {
                Unlock();
            }
        }

        public void LogInfo(string message)
        {
            LogInfo("Information", message);
        }

        public void LogInfo(string title, string message)
        {
            string content = string.Format("[I] {0} > {1}: {2}",
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), title, message);
            WriteLog(content);
        }

        public void LogError(Exception error)
        {
            LogError("Unhandle Exception", error);
        }
        public void LogError(string title, Exception error)
        {
            string content = string.Format("[E] {0} > {1}:\r\n{2}",
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), title, LogUtils.GetErrorTrace(error));
            WriteLog(content);
        }

        /// <summary>
        /// Closes the file handle without disposing the object. The next write reopens the file and
        /// appends to it.
        /// </summary>
        public void ReleaseHolding()
        {
            Lock();
            try
            {
                CheckClosed();
            }
            finally
            {
                Unlock();
            }
        }

        /// <summary>
        /// Setting lastCheck to -1 makes any later write throw ObjectDisposedException from
        /// CheckFileSize.
        /// </summary>
        public void Dispose()
        {
            Lock();
            try
            {
                lastCheck = -1;
                CheckClosed();
            }
            finally
            {
                Unlock();
            }
        }
    }
}
