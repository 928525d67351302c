/*
 * Wraps a SerialPort so that a port can be traced and written with a timeout. Settings, reads and
 * the DataReceived event pass straight through to the inner port. Open registers the wrapper with
 * ResourceFinalizer, and Close later detaches it. Writes of any kind become bytes sent by
 * BeginWrite on the base stream; the caller then blocks on a monitor until the callback reports
 * back or WriteTimeout runs out. Open must come before any Write, and once Close or Dispose has
 * run, Open throws.
 */
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Threading;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace PeltaLin.Infrastructure.IO
{
    public class SafeSerialPort : IDisposable, IResourceDescriptor
    {
        private SerialPort instance;
        /// <summary>
        /// Call stack taken when the object is built, so that GetDescription can show where the
        /// port was created.
        /// </summary>
        private string initStacktrace;
        /// <summary>
        /// Set only by Close, in its finally block; Open checks it under lockObj.
        /// </summary>
        private bool isDisposed;
        private object lockObj = new object();

        public SafeSerialPort()
        {
            instance = new SerialPort();
            Init();
        }

        public SafeSerialPort(IContainer container)
        {
            instance = new SerialPort(container);
            Init();
        }


        public SafeSerialPort(string portName)
        {
            instance = new SerialPort(portName);
            Init();
        }

        public SafeSerialPort(string portName, int baudRate)
        {
            instance = new SerialPort(portName, baudRate);
            Init();
        }

        public SafeSerialPort(string portName, int baudRate, Parity parity)
        {
            instance = new SerialPort(portName, baudRate, parity);
            Init();
        }

        public SafeSerialPort(string portName, int baudRate, Parity parity, int dataBits)
        {
            instance = new SerialPort(portName, baudRate, parity, dataBits);
            Init();
        }


        public SafeSerialPort(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            instance = new SerialPort(portName, baudRate, parity, dataBits, stopBits);
            Init();
        }


        /// <summary>
        /// Every constructor calls this after creating the inner port.
        /// </summary>
        private void Init()
        {
            initStacktrace = new StackTrace().ToString();
        }

        public static string[] GetPortNames()
        {
            return SerialPort.GetPortNames();
        }

        public Encoding Encoding
        {
            get
            {
                return instance.Encoding;
            }
            set
            {
                instance.Encoding = value;
            }
        }

        public int WriteTimeout
        {
            get
            {
                return instance.WriteTimeout;
            }
            set
            {
                instance.WriteTimeout = value;
            }
        }

        public int ReadTimeout
        {
            get
            {
                return instance.ReadTimeout;
            }
            set
            {
                instance.ReadTimeout = value;
            }
        }

        public bool IsOpen
        {
            get
            {
                return instance.IsOpen;
            }
        }

        public Stream BaseStream
        {
            get
            {
                return instance.BaseStream;
            }
        }

        public int BytesToRead
        {
            get
            {
                return instance.BytesToRead;
            }
        }

        /// <summary>
        /// Handlers are added to the inner port itself, so they run whenever it raises the event.
        /// </summary>
        public event SerialDataReceivedEventHandler DataReceived
        {
            add
            {
                instance.DataReceived += value;
            }

            remove
            {
                instance.DataReceived -= value;
            }
        }

        /// <summary>
        /// The lock and disposed check keep Open from running alongside or after Close.
        /// </summary>
        public void Open()
        {
            lock (lockObj)
            {
                if (isDisposed)
                    throw new ObjectDisposedException("instance");

                // Attach runs before the port opens, so if instance.Open throws the wrapper stays
                // attached until Close detaches it.
                ResourceFinalizer.Attach(this);

                instance.Open();
                // Close undoes this with ReRegisterForFinalize, but only while the port is still
                // open.
                System.GC.SuppressFinalize(instance.BaseStream);
            }
        }

        public void DiscardOutBuffer()
        {
            instance.DiscardOutBuffer();
        }

        /// <summary>
        /// Reads take no lock and make no open check; the inner port applies its own ReadTimeout.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            return instance.Read(buffer, offset, count);
        }


        public int Read(char[] buffer, int offset, int count)
        {
            return instance.Read(buffer, offset, count);
        }


        public int ReadByte()
        {
            return instance.ReadByte();
        }


        public int ReadChar()
        {
            return instance.ReadChar();
        }


        public string ReadExisting()
        {
            return instance.ReadExisting();
        }


        public string ReadLine()
        {
            return instance.ReadLine();
        }

        public string ReadTo(string value)
        {
            return instance.ReadTo(value);
        }

        /// <summary>
        /// Called by every Write overload before argument checks, so a closed port fails first even
        /// with a null buffer.
        /// </summary>
        private void CheckIsOpenned()
        {
            if (!this.IsOpen)
            {
                throw new InvalidOperationException("串口未开启。");
            }
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            CheckIsOpenned();
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException("offset");
            }
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            // Written as a subtraction so offset + count can't overflow; e.g. length 10, offset 4,
            // count 7 gives 6 < 7 and throws.
            if (buffer.Length - offset < count)
            {
                throw new ArgumentException("要写入的长度，超过了buffer总长度");
            }

            Stream stream = instance.BaseStream;
            object wait = new object();
            // Slot 2 holds the outcome: null while pending, then true on success or the Exception
            // thrown by EndWrite.
            object[] asyncParams = new object[] { stream, wait, null };

            // The callback may run before the lock below is taken, and the null check inside the
            // lock handles that case.
            stream.BeginWrite(buffer, offset, count, new AsyncCallback(OnWriteCallback), asyncParams);

            int timeout = instance.WriteTimeout;
            lock (wait)
            {
                // If the result is already set, the pulse has come and gone, and waiting would
                // block until timeout.
                if (asyncParams[2] == null)
                {
                    // A negative timeout, such as SerialPort.InfiniteTimeout, waits with no limit.
                    if (timeout >= 0)
                        Monitor.Wait(wait, timeout);
                    else
                        Monitor.Wait(wait);
                }
            }

            // A result still null after a timed wait means EndWrite has not finished yet.
            if (timeout >= 0 && asyncParams[2] == null)
                throw new TimeoutException("写入串口超时。");

            // A success value of true is not an Exception, so the method returns normally.
            if (asyncParams[2] is Exception ex)
                throw new Exception("串口写入数据出现异常：" + ex.Message, ex);
        }

        /// <summary>
        /// The string is encoded with the port's Encoding and sent through the byte overload, so
        /// the same timeout applies; an empty string sends nothing.
        /// </summary>
        public void Write(string text)
        {
            CheckIsOpenned();

            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            if (text.Length != 0)
            {
                byte[] buff = instance.Encoding.GetBytes(text);
                Write(buff, 0, buff.Length);
            }
        }

        public void Write(char[] buffer, int offset, int count)
        {
            CheckIsOpenned();

            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException("offset");
            }
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            if (buffer.Length - offset < count)
            {
                throw new ArgumentException("要写入的长度，超过了buffer总长度");
            }

            if (buffer.Length != 0)
            {
                // Only the chars from offset to offset + count are encoded, and the resulting byte
                // count can differ from count.
                byte[] texts = instance.Encoding.GetBytes(buffer, offset, count);
                Write(texts, 0, texts.Length);
            }
        }

        /// <summary>
        /// String concatenation turns a null text into an empty string, so null sends just NewLine
        /// and does not throw.
        /// </summary>
        public void WriteLine(string text)
        {
            Write(text + instance.NewLine);
        }

        /// <summary>
        /// Static, since all its state comes from AsyncState; the outer catch logs failures so none
        /// escape from the callback thread.
        /// </summary>
        private static void OnWriteCallback(IAsyncResult result)
        {
            try
            {
                object[] asyncParams = (object[])result.AsyncState;
                Stream stream = (Stream)asyncParams[0];
                object wait = asyncParams[1];
                // Stays true unless EndWrite throws, and is what the waiting writer sees as
                // success.
                object error = true;

                try
                {
                    stream.EndWrite(result);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                finally
                {
                    // The result is set and PulseAll is called under the same lock the writer
                    // waits on, so the writer always sees the result once it wakes.
                    lock (wait)
                    {
                        asyncParams[2] = error;
                        Monitor.PulseAll(wait);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error("SerialPort写入回调出现异常：" + ex.Message, ex);
            }
        }

        /// <summary>
        /// The check outside the lock skips locking once closed; the check inside stops a second
        /// caller that raced past the first.
        /// </summary>
        public void Close()
        {
            if (!isDisposed)
            {
                lock (lockObj)
                {
                    if (!isDisposed)
                    {
                        try
                        {
                            ResourceFinalizer.Detach(this);
                            // This undoes Open's SuppressFinalize, which only happened if the port
                            // opened.
                            if (instance.IsOpen)
                                System.GC.ReRegisterForFinalize(instance.BaseStream);

                            instance.Close();
                            instance.Dispose();
                        }
                        finally
                        {
                            // In finally, so even if Close or Dispose throws, the wrapper counts
                            // as disposed and later calls do nothing.
                            isDisposed = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same as Close, so using blocks and explicit Close share one path.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// Returns a label followed by the stack captured in Init.
        /// </summary>
        public string GetDescription()
        {
            return "初始化堆栈：\r\n" + initStacktrace;
        }
    }
}
