/*
 * Reads the vendor, product, revision and serial number strings of a physical disk by opening
 * \\.\PhysicalDriveN and sending IOCTL_STORAGE_QUERY_PROPERTY. The constructor runs InitHardDisk
 * straight away. InitHardDisk first asks only for the descriptor header to learn the full reply
 * size, then repeats the same query with a buffer of that size and copies the reply into a byte
 * array. GetData pulls each zero-terminated ASCII string out of that array at the offsets the
 * descriptor carries. The SENDCMD, DRIVERSTATUS, IDSECTOR and IDEREGS classes describe marshaled
 * buffers for the typed DeviceIoControl signature.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace PeltaLin.Infrastructure.Systems
{
    public class HardDiskInfo
    {
        /// <summary>
        /// This control code is sent in both DeviceIoControl calls that InitHardDisk makes.
        /// </summary>
        private const uint IOCTL_STORAGE_QUERY_PROPERTY = 0x002D1400; // winioctl.h，0x2d1400=2954240
        private const uint FILE_SHARE_READ = 0x00000001;
        /// <summary>
        /// OR-ed with FILE_SHARE_READ so the drive can be opened while other handles are reading or
        /// writing it.
        /// </summary>
        private const uint FILE_SHARE_WRITE = 2;
        #region ctor

        /// <summary>
        /// With SetLastError, the reason for a failed open can be read through
        /// Marshal.GetLastWin32Error. InitHardDisk itself only looks at whether the returned handle
        /// is invalid.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern SafeFileHandle CreateFile(string lpFileName,
            [MarshalAs(UnmanagedType.U4)] uint dwDesiredAccess, ///  FILE_SHARE_READ 可读 FILE_SHARE_WRITE 可写 这里设为0x3
            [MarshalAs(UnmanagedType.U4)] uint dwShareMode,
            IntPtr lpSecurityAttributes, /// SECURITY_ATTRIBUTES
            [MarshalAs(UnmanagedType.U4)] FileMode dwCreationDisposition, /// OPEN_EXISTING 0x3
            [MarshalAs(UnmanagedType.U4)] uint dwFlagsAndAttributes,
            IntPtr hTemplateFile);

        /// <summary>
        /// Typed signature in which the SENDCMD classes are marshaled in and back out, and the
        /// control code and buffer sizes are passed as int.
        /// </summary>
        [DllImport("kernel32.dll")]
         static  extern int DeviceIoControl(
            SafeFileHandle hDevice,
            int dwIoControlCode,
            [In, Out] SENDCMDINPARAMS lpInBuffer,
            int lpInBufferSize,
            [In, Out] SENDCMDOUTPARAMS lpOutBuffer,
            int lpOutBufferSize,
            ref int lpBytesReturned,
            int lpOverlapped);

        /// <summary>
        /// Raw-pointer signature used by InitHardDisk. The caller allocates both unmanaged buffers
        /// and reads the reply back itself with Marshal.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool DeviceIoControl(
            SafeHandle hDevice,// 设备
            uint dwIoControlCode,// 调用方处理的控制代码
            IntPtr lpInBuffer,// 指向调用方提供数据缓冲区的指针，其中包含有关要存储或检索的数据的信息。 
            uint nInBufferSize,// 输入缓冲区的大小（以字节为单位）
            [Out] IntPtr lpOutBuffer, // 表示接收设备返回数据的缓冲区指针。 
            uint nOutBufferSize,// 输出缓冲区的大小（以字节为单位）
            ref uint lpBytesReturned,// 指定返回数据的大小
            IntPtr lpOverlapped// 假若hDevice用FILE_FLAG_OVERLAPPED打开，指向OVERLAPPED结构
        );



        /// <summary>
        /// Enum values are read from STORAGE_DEVICE_DESCRIPTOR.BusType, where the enum's int base
        /// type makes the field four bytes wide.
        /// </summary>
        public enum STORAGE_BUS_TYPE
        {
            BusTypeUnknown = 0x00,
            BusTypeScsi = 0x01,
            BusTypeAtapi = 0x02,
            BusTypeAta = 0x03,
            BusType1394 = 0x04,
            BusTypeSsa = 0x05,
            BusTypeFibre = 0x06,
            BusTypeUsb = 0x07,
            BusTypeRAID = 0x08,
            BusTypeiScsi = 0x09,
            BusTypeSas = 0x0A,
            BusTypeSata = 0x0B,
            BusTypeSd = 0x0C,
            BusTypeMmc = 0x0D,
            BusTypeVirtual = 0x0E,
            BusTypeFileBackedVirtual = 0x0F,
            BusTypeMax = 0x10,
            BusTypeMaxReserved = 0x7F
        }
        /// <summary>
        /// Size = 8 fixes the marshaled size at eight bytes, one byte per register field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 8)]
        public class IDEREGS
        {
            public byte Features;
            public byte SectorCount;
            public byte SectorNumber;
            public byte CylinderLow;
            public byte CylinderHigh;
            public byte DriveHead;
            public byte Command;
            public byte Reserved;
        }

        /// <summary>
        /// Size = 32 pins the marshaled size. The constructor creates the nested registers and both
        /// arrays so that every field exists at its declared length before marshaling.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 32)]
        public class SENDCMDINPARAMS
        {
            public int BufferSize;
            public IDEREGS DriveRegs;
            public byte DriveNumber;/// sizeof = 16+16
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] Reserved;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public int[] Reserved2;

            public SENDCMDINPARAMS()
            {
                DriveRegs = new IDEREGS();
                Reserved = new byte[3];
                Reserved2 = new int[4];
            }
        }
        /// <summary>
        /// sizeof = 12
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 12)]
        public class DRIVERSTATUS
        {
            public byte DriveError;
            public byte IDEStatus;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] Reserved;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public int[] Reserved2;

            public DRIVERSTATUS()
            {
                Reserved = new byte[2];
                Reserved2 = new int[2];
            }
        }


        /// <summary>
        /// Under the default ANSI character set, each char marshals as one byte, so SerialNumber
        /// occupies 20 bytes, FirmwareRevision 8 and ModelNumber 40.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class IDSECTOR
        {
            public Int16 GenConfig;
            public Int16 NumberCylinders;
            public Int16 Reserved;
            public Int16 NumberHeads;
            public Int16 BytesPerTrack;
            public Int16 BytesPerSector;
            public Int16 SectorsPerTrack;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public Int16[] VendorUnique;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] SerialNumber;
            public Int16 BufferClass;
            public Int16 BufferSize;
            public Int16 ECCSize;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] FirmwareRevision;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public char[] ModelNumber;
            public Int16 MoreVendorUnique;
            public Int16 DoubleWordIO;
            public Int16 Capabilities;
            public Int16 Reserved1;
            public Int16 PIOTiming;
            public Int16 DMATiming;
            public Int16 BS;
            public Int16 NumberCurrentCyls;
            public Int16 NumberCurrentHeads;
            public Int16 NumberCurrentSectorsPerTrack;
            public Int32 CurrentSectorCapacity;
            public Int16 MultipleSectorCapacity;
            public Int16 MultipleSectorStuff;
            public Int32 TotalAddressableSectors;
            public Int16 SingleWordDMA;
            public Int16 MultiWordDMA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 382)]
            public byte[] Reserved2;

            public IDSECTOR()
            {
                VendorUnique = new Int16[3];
                Reserved2 = new byte[382];
                FirmwareRevision = new char[8];
                SerialNumber = new char[20];
                ModelNumber = new char[40];
            }
        }

        /// <summary>
        /// Status and IDS are marshaled inline one after the other, after BufferSize. The
        /// constructor allocates them so they are never null.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class SENDCMDOUTPARAMS
        {
            public int BufferSize;
            public DRIVERSTATUS Status;
            public IDSECTOR IDS;

            public SENDCMDOUTPARAMS()
            {
                Status = new DRIVERSTATUS();
                IDS = new IDSECTOR();
            }
        }
        #endregion

        /// <summary>
        /// The default drive number 0 opens \\.\PhysicalDrive0. Because the query runs during
        /// construction, a failed open or failed query leaves all four strings null instead of
        /// throwing.
        /// </summary>
        public HardDiskInfo(int physicalDriveNum = 0)
        {
            InitHardDisk(physicalDriveNum);
        }

        /// <summary>
        /// Holds only the first two fields of the reply. The first query fills just these 8 bytes,
        /// and Size then gives the length of the whole descriptor.
        /// </summary>
        private struct STORAGE_DESCRIPTOR_HEADER
        {
            public uint Version;
            public uint Size;
        }
        /// <summary>
        /// InitHardDisk sends this query with PropertyId and QueryType both set to zero, and the
        /// reply is then read as a STORAGE_DEVICE_DESCRIPTOR.
        /// </summary>
        public struct STORAGE_PROPERTY_QUERY
        {
            public uint PropertyId;
            public uint QueryType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] AdditionalParameters;
        }
        /// <summary>
        /// These stay null until InitHardDisk succeeds. A later call with another drive number
        /// overwrites all four only when both of its queries succeed.
        /// </summary>
        public string VendorId { get; set; }
        public string ProductId { get; set; }
        public string ProductRevision { get; set; }
        public string SerialNumber { get; set; }

        /// <summary>
        /// PtrToStructure reads only this fixed-size part of the reply. The four offsets count
        /// bytes from the start of the reply buffer, which is why GetData indexes the full copied
        /// array rather than this struct. The U1 bools keep each flag to a single byte.
        /// </summary>
        public struct STORAGE_DEVICE_DESCRIPTOR
        {
            public uint Version;
            public uint Size;
            public byte DeviceType;
            public byte DeviceTypeModifier;
            [MarshalAs(UnmanagedType.U1)]
            public bool RemovableMedia;
            [MarshalAs(UnmanagedType.U1)]
            public bool CommandQueueing;
            public uint VendorIdOffset;
            public uint ProductIdOffset;
            public uint ProductRevisionOffset;
            public uint SerialNumberOffset;
            public HardDiskInfo.STORAGE_BUS_TYPE BusType;
            public uint RawPropertiesLength;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
            public byte[] RawDeviceProperties;
        }



        /// <summary>
        /// Both DeviceIoControl calls reuse the same handle, control code and query buffer; only
        /// the output buffer and its size differ between the two.
        /// </summary>
        public void InitHardDisk(int physicalDriveNum)
        {
            STORAGE_PROPERTY_QUERY query = new STORAGE_PROPERTY_QUERY();
            query.PropertyId = 0;
            query.QueryType = 0;
            // Desired access 0 requests no read or write rights, since the handle is only used for
            // property queries. FileMode.Open's numeric value is passed directly as the creation
            // disposition.
            using (SafeFileHandle handle = CreateFile(@"\\.\PhysicalDrive" + physicalDriveNum, 0,
                FILE_SHARE_READ | FILE_SHARE_WRITE,
                IntPtr.Zero,
                FileMode.Open,
                0,
                IntPtr.Zero))
            {

                // If the drive does not exist or cannot be opened, the handle is invalid and the
                // method returns with the properties unchanged.
                if (!handle.IsInvalid)
                {
                    try
                    {
                        // The query is copied into unmanaged memory of its marshaled size, and
                        // that block is passed as the input buffer of both calls.
                        int outsize = Marshal.SizeOf(query.GetType());
                        IntPtr outBuffer = Marshal.AllocHGlobal(outsize);
                        Marshal.StructureToPtr(query, outBuffer, true);

                        uint dwIoControlCode = IOCTL_STORAGE_QUERY_PROPERTY;

                        // The first call offers room for the header only, which is two uints or 8
                        // bytes.
                        int size = Marshal.SizeOf(typeof(STORAGE_DESCRIPTOR_HEADER));
                        IntPtr output = Marshal.AllocHGlobal(size);

                        uint lpBytesReturned = 0;
                        bool errCode = DeviceIoControl(
                            handle, dwIoControlCode,
                            outBuffer,
                            (uint)outsize,
                            output,
                            (uint)size,
                            ref lpBytesReturned,
                            IntPtr.Zero);

                        // The method continues only if the call succeeded and returned exactly the
                        // header size. For example, if the header reports Size 1024, the second
                        // call receives a 1024-byte buffer and the properties are read from that.
                        if (size == lpBytesReturned && errCode == true)
                        {
                            STORAGE_DESCRIPTOR_HEADER ptr = (STORAGE_DESCRIPTOR_HEADER)Marshal.PtrToStructure(output, typeof(STORAGE_DESCRIPTOR_HEADER));
                            uint bytesToAllocate = ptr.Size;
                            IntPtr ptrPerformance = Marshal.AllocHGlobal((int)bytesToAllocate);
                            uint length = 0;
                            errCode = DeviceIoControl(
                                handle, dwIoControlCode,
                                outBuffer,
                                (uint)outsize,
                                ptrPerformance,
                                bytesToAllocate,
                                ref length,
                                IntPtr.Zero);
                            if (errCode)
                            {
                                // The fixed part supplies the four string offsets, and the strings
                                // themselves are read from the byte copy below.
                                STORAGE_DEVICE_DESCRIPTOR ptrDevDesc = (STORAGE_DEVICE_DESCRIPTOR)Marshal.PtrToStructure(ptrPerformance, typeof(STORAGE_DEVICE_DESCRIPTOR));
                                byte[] diskInfoArray = new byte[bytesToAllocate];
                                // Copies the whole reply, Size bytes, into a managed array so
                                // GetData can scan it by offset.
                                Marshal.Copy(ptrPerformance, diskInfoArray, 0, diskInfoArray.Length);

                                VendorId = GetData(diskInfoArray, (int)ptrDevDesc.VendorIdOffset);
                                ProductId = GetData(diskInfoArray, (int)ptrDevDesc.ProductIdOffset);
                                ProductRevision = GetData(diskInfoArray, (int)ptrDevDesc.ProductRevisionOffset);
                                SerialNumber = GetData(diskInfoArray, (int)ptrDevDesc.SerialNumberOffset);
                            }
                        }
                    }
                    finally
                    {
                        handle.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the ASCII text from index up to the first zero byte or the end of the array,
        /// with whitespace trimmed. A null or empty array, or an index of 0 or less or past the
        /// end, returns "", so a descriptor offset of 0 yields an empty field. For example, with
        /// bytes 'W','D',' ',0 at offset 40, three bytes are copied, decoded as "WD " and trimmed
        /// to "WD". With reverse set, the bytes are flipped before decoding, so "AB" becomes "BA".
        /// </summary>
        public static string GetData(byte[] array, int index, bool reverse = false)
        {
            if (array == null || array.Length == 0 || index <= 0 || index >= array.Length) return "";
            int i = index;
            for (; i < array.Length; i++)
            {
                if (array[i] == 0)
                {
                    break;
                }
            }
            // A zero byte right at index means the field is present but empty.
            if (index == i) return "";
            byte[] buf = new byte[i - index];
            Array.Copy(array, index, buf, 0, buf.Length);
            if (reverse) Array.Reverse(buf);
            return Encoding.ASCII.GetString(buf).Trim();
        }

        public override string ToString()
        {
            // Null properties, left by a failed query, are formatted as empty text.
            return string.Format("VendorId:{0},ProductId:{1},ProductRevision:{2},SerialNumber:{3}", VendorId, ProductId, ProductRevision, SerialNumber);
        }
    }
}
