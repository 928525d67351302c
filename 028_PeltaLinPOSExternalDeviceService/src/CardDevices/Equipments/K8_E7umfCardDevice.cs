using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using PeltaLin.Infrastructure.Data;
using System.Text.RegularExpressions;

namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices.Equipments
{
    public class K8_E7umfCardDevice : ICardDevice, IDisposable
    {

        private static Object syncState = new Object();
        int icdev;//与端口相关

        public const string DllPath = "E7umf.dll";

        #region dll方法定义

        /// <summary>
        /// 配置当前射频卡类型
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="cardtype"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_config_card(int icdev, byte cardtype);

        /// <summary>
        /// 初始化通讯接口 COM口
        /// </summary>
        /// <param name="port"></param>
        /// <param name="baud"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_init(short port, int baud);

        /// <summary>
        /// 打开软件动态加载dll时，关闭通讯接口（退出动态链接库）
        /// </summary>
        /// <param name="icdev"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_exit(int icdev);

        /// <summary>
        ///  在天线工作区域内寻找射频卡类型(IC卡操作函数)寻找未进入休眠状态的卡，若进入休眠状态则返回错误
        /// _Mode:寻卡方式  ALL=1为全部启动，UNALL=0为启动未休眠
        /// _TagType: 卡类型代码 AL_4K1 = 0x04 4K容量的标准MF1卡
        //                            AL_1K1 = 0x02 1K容量的标准MF1卡 1
        //                            AL_ML1 = 0x44 超轻型MF0卡
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="_Mode"></param>
        /// <param name="TagType"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_request(int icdev, byte _Mode, ref uint TagType);

        /// <summary>
        /// 防冲撞(射频卡操作函数) 天线工作区内有多张卡冲突时，
        ///自动从中选取一张卡
        /// _Bcnt: 防冲撞发送卡的序列号的有效位数，默认为0
        /// _Snr: 卡序列号(*32bit)
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="_Bcnt"></param>
        /// <param name="_Snr"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_anticoll(int icdev, byte _Bcnt, ref uint _Snr);

        /// <summary>
        /// 选择（从里边的东西来看是从数据库存放）要处理的数据块
        ///  _Snr: 卡序列号(*32bit)
        ///  _Size: 返回卡的容量  AL_4K1 =0x20  4K容量的标准MF1卡
        ///                        AL_1K1 = 0x08 1K容量的标准MF1卡
        ///                        AL_ML1 = 0x44 超轻型MF0卡 
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="_Snr"></param>
        /// <param name="_Size"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_select(int icdev, uint _Snr, ref byte _Size);

        /// <summary>
        /// 激活射频卡天线区域内第一张卡（射频卡操作函数）
        /// /OUT _Snr//卡的序列号，4字节， 4bytes
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="_Mode"></param>
        /// <param name="_Snr"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_card(int icdev, byte _Mode, ref uint _Snr);

        /// <summary>
        /// 把已知密码值传入动态链接库作进一步密码确认（射频卡操作函数）验证卡密码
        /// _Mode: 密码验证模式 0：AKEYA密码确认 96h;1：验证keyB密码  61h
        /// _SecNr: 扇区号
        /// _NKey: 密码缓冲区 
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="_Mode"></param>
        /// <param name="_SecNr"></param>
        /// <param name="_NKey"></param>
        /// <returns></returns>  
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_load_key(int icdev, byte _Mode, byte _SecNr, [MarshalAs(UnmanagedType.LPArray)]byte[] _NKey);

        /// <summary>
        /// 装载密钥
        /// _Mode:密码验证模式  AUTH_A=0x00 AKey 验证   AUTH_B=0x01  BKey 验证
        /// _SecNr:密钥所在的扇区
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="_Mode"></param>
        /// <param name="_SecNr"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_authentication(int icdev, byte _Mode, byte _SecNr);


        /// <summary>
        /// 从卡片某个数据块读数据(射频卡操作函数)
        /// _Adr:要读的数据块
        /// _Data:读出的16字节的数据
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="_Adr"></param>
        /// <param name="_Data"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_read(int icdev, byte _Adr, [MarshalAs(UnmanagedType.LPArray)]byte[] _Data);

        /// <summary>
        /// 向卡片某个数据块写数据(射频卡操作函数)
        /// _Adr: 要写的数据块
        /// _Data:要写的数据缓冲区(必须16字节) 
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="_Adr"></param>
        /// <param name="_Data"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_write(int icdev, byte _Adr, [MarshalAs(UnmanagedType.LPArray)]byte[] _Data);

        /// <summary>
        /// 射频卡置卡进入休眠状态(射频卡操作函数)让指定的卡进入休眠模式。可以提高卡片数据保存的
        /// 安全性，当设置成休眠模式的时候就不再响应后                   续的所      
        /// 有命令。
        /// /icdev
        /// </summary>
        /// <param name="icdev"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_halt(int icdev);

        /// <summary>
        /// 更改密钥与访问权限
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="_SecNr"></param>
        /// <param name="_KeyA"></param>
        /// <param name="_CtrlW"></param>
        /// <param name="_Bk"></param>
        /// <param name="_KeyB"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_changeb3(int icdev, byte _SecNr, [MarshalAs(UnmanagedType.LPArray)] byte[] _KeyA, [MarshalAs(UnmanagedType.LPArray)] byte[] _CtrlW, byte _Bk, [MarshalAs(UnmanagedType.LPArray)] byte[] _KeyB);

        /// <summary>
        /// 初始化王钱包指定整数值
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="_Adr"></param>
        /// <param name="_Value"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_initval(int icdev, byte _Adr, UInt32 _Value);


        /// <summary>
        /// 钱包加值
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="_Adr"></param>
        /// <param name="_Value"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_increment(int icdev, byte _Adr, UInt32 _Value);


        /// <summary>
        /// 读钱包值
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="_Adr"></param>
        /// <param name="_Value"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_readval(int icdev, byte _Adr, ref UInt32 _Value);

        /// <summary>
        /// 钱包减值
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="_Adr"></param>
        /// <param name="_Value"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_decrement(int icdev, byte _Adr, UInt32 _Value);

        /// <summary>
        /// 把钱包中的数据保存到卡片的某个数据块中
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="_Adr"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_restore(int icdev, byte _Adr);

        /// <summary>
        /// 把钱包中的数据保存到卡片的某个数据块中
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="_Adr"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_transfer(int icdev, byte _Adr);

        /// <summary>
        /// 蜂鸣
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="_Msec"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_beep(int icdev, UInt32 _Msec);

        /// <summary>
        /// 读读写器版本号 不同设备，不一样的
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="buff"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_getver(int icdev, ref byte buff);

        /// <summary>
        /// 复位
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="_Msec"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_reset(IntPtr icdev, ushort _Msec);

        /// <summary>
        /// CPU卡操作函数
        ///功能:对A，B卡复位，取得应答信号. 
        ///参数: 
        ///    icdev: 通讯设备标识符(接收fw_init返回的数据)
        ///    rlen: 返回应答信号经ASCII转换的长度 
        ///    rdata: 应答信号
        ///返回: 0 成功; 
        ///      其他：操作失败，请查询错误代码表
        ///@rdata{rdata[i]}复位信息前面字节表示长度后面的字节为复位信息 
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="rlen"></param>
        /// <param name="rdata"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short fw_cpureset(int icdev, ref byte rlen, ref byte rdata);


        /// <summary>
        ///CPU卡操作函数
        ///对卡复位，获得卡类型或者产品号.
        ///参数:
        ///       icdev: 通讯设备标识符 (接收fw_init返回的数据) 
        ///       rlen: 返回卡类型或者产品号的数据经ASCII转换的长度
        ///       rdata: 卡类型或者产品号 
        ///返回: 0 成功; 
        ///      其他：操作失败，请查询错误代码表
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="rlen"></param>
        /// <param name="rdata"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short fw_pro_reset(int icdev, ref byte rlen, ref byte rdata);

        /// <summary>
        ///CPU卡操作函数
        ///完成命令级数据交换.
        ///参数:
        ///       icdev: 通讯设备标识符(接收fw_init返回的数据)
        ///       slen: 发送的数据长度  
        ///       sdata: 发送的数据
        ///       rlen: 返回的数据经ASCII码转换后的长度 
        ///       rdata: 返回的数据
        ///       ftt:  设置CPU卡时间参数 1: 10ms; 2: 20ms; 3: 30ms; 4: 40ms; 5: 50ms;
        ///                    A为接口模式中的T=0，B为接口模式中的T=1 
        ///       fFG: 发送格式,(fFG!=0 时ASCII码， fFG==0 BCD码)
        ///返回: 0 成功; 
        ///      其他：操作失败，请查询错误代码表
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="slen"></param>
        /// <param name="sdata"></param>
        /// <param name="rlen"></param>
        /// <param name="rdata"></param>
        /// <param name="ftt"></param>
        /// <param name="fFG"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short fw_pro_commandlink(int icdev, byte slen, ref byte sdata, ref byte rlen, ref byte rdata, byte ftt, byte fFG);

        /// <summary>
        /// CPU卡操作函数
        ///完成命令级数据交换.
        ///参数:
        ///       icdev: 通讯设备标识符(接收fw_init返回的数据)
        ///       slen: 发送的数据长度
        ///       sdata: 发送的数据(fFG!=0 时ASCII码， fFG==0 BCD码) 
        ///       rlen: 返回的数据经ASCII码转换后的长度 
        ///       rdata: 返回的数据
        ///返回: 0 成功; 
        ///      其他：操作失败，请查询错误代码表
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="slen"></param>
        /// <param name="sdata"></param>
        /// <param name="rlen"></param>
        /// <param name="rdata"></param>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short fw_cpuapdu(IntPtr icdev, byte slen, ref byte sdata, ref byte rlen, ref byte rdata);

        /// <summary>
        ///操作函数
        ///十六进制转ASCII
        ///参数:
        ///       hex(IN)：  十六进制
        ///       a(OUT):  ASCII
        ///       len(IN):十六进制字符串长度
        /// </summary>
        /// <param name="hex"></param>
        /// <param name="a"></param>
        /// <param name="len"></param>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern void hex_a(ref byte hex, ref byte a, int len);

        /// <summary>
        /// 操作函数
        ///ASCII转十六进制
        ///参数:
        ///       hex(IN)：  十六进制
        ///       a(OUT):  ASCII
        ///       len(IN):十六进制字符串长度
        /// </summary>
        /// <param name="hex"></param>
        /// <param name="a"></param>
        /// <param name="len"></param>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern void a_hex([MarshalAs(UnmanagedType.LPArray)]byte[] a, [MarshalAs(UnmanagedType.LPArray)]byte[] hex, int alen);   //把ASCII数据转换成十六进制数据

        /* 基本操作 */
        /// <summary>
        ///  I2C卡的初始化函数
        ///功能:初始化使I2C卡处于可操作的状态。
        ///参数:icdev -通讯设备标识符，由rf_init返回值提供。
        ///    _Data - 返回数据存放区指针。
        ///    Len - 返回数据长度
        ///    _Adr - 数据存放首地址 1024(1K)   256(2K)
        ///返回值:0 函数执行成功。
        ///非0     函数执行失败，返回值为错误代码。
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="_Adr"></param>
        /// <param name="_Data"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_read_4442(int icdev, byte _Adr, [MarshalAs(UnmanagedType.LPArray)]byte[] _Data, int length);


        /// <summary>
        ///I2C读卡函数。
        ///功能：读用户区从_Adr开始的_Data数据。
        ///参数:icdev -USB通讯设备标识符，由fw_init返回值提供。
        ///    _Adr - 数据块起始地址。
        ///    _Data - 数据存放区。
        ///    Len - 读取数据长度
        ///返回值:0 函数执行成功。
        ///    非0     函数执行失败，返回值为错误代码。
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="_Adr"></param>
        /// <param name="_Data"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_write_4442(int icdev, byte _Adr, [MarshalAs(UnmanagedType.LPArray)]byte[] _Data, int length);

        /// <summary>
        /// I2C寻址函数。
        ///功能:寻址在操作用户区数据前必须先寻址。
        ///参数:icdev      -通讯设备标识符，由rf_init返回值提供。
        ///     _Adr      - 数据块起始地址。
        ///    rlen      - 密码的字节数。
        ///    key       - 所要验证的密码值。
        ///返回值:0   函数执行成功。
        ///    非0 函数执行失败，返回值为错误代码。
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="_Adr"></param>
        /// <param name="rlen"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_authentikey_4442(int icdev, byte _Adr, int rlen, [MarshalAs(UnmanagedType.LPArray)]byte[] key);

        /// <summary>
        /// I2C改密函数。
        ///功能:验证密码正确后使用本函数可以修改密码存储区的密码。
        ///参数:icdev -通讯设备标识符，由rf_init返回值提供。
        ///     _Adr - 数据块起始地址。
        ///    rlen - 密码字节数。
        ///    key  - 所要修改的密码值。
        ///返回值:0 函数执行成功。
        ///    非0 函数执行失败，返回值为错误代码。
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="_Adr"></param>
        /// <param name="rlen"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_changkey_4442(int icdev, byte _Adr, int rlen, [MarshalAs(UnmanagedType.LPArray)]byte[] key);

        /// <summary>
        /// I2C读错误计数器函数。
        ///功能: 用于读取错误计数器的值。
        ///参数:icdev -通讯设备标识符，由fw_init返回值提供。
        ///    cntReadError - 保存计数器值的指针。
        ///返回值:0 函数执行成功。
        ///    ！0 函数执行失败，返回值为错误代码。
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="cntReadError"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_cntReadError_4442(int icdev, [MarshalAs(UnmanagedType.LPArray)]byte[] cntReadError);

        /// <summary>
        /// I2C读保护存储区函数。
        ///功能: 用于读取保护存储区数据。
        ///参数:icdev -通讯设备标识符，由fw_init返回值提供。
        ///    _Adr -保护存储区的地址。
        ///    _Data - 数据存放区指针。
        ///    Len - 读取数据长度
        ///返回值:0 函数执行成功。
        ///    ！0 函数执行失败，返回值为错误代码。
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="_Adr"></param>
        /// <param name="_Data"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_getProtectData_4442(int icdev, byte _Adr, [MarshalAs(UnmanagedType.LPArray)]byte[] _Data, int length);

        /// <summary>
        /// I2C写保护存储区函数。
        ///功能: 用于写保护存储区数据。
        ///参数:icdev  -通讯设备标识符，由fw_init返回值提供。
        ///    _Adr - 数据块起始地址。
        ///    _Data - 数据存放区指针。 
        ///    Len - 数据长度
        ///返回值:0 函数执行成功。
        ///    ！0 函数执行失败，返回值为错误代码。
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="_Adr"></param>
        /// <param name="_Data"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_setProtectData_4442(int icdev, byte _Adr, [MarshalAs(UnmanagedType.LPArray)]byte[] _Data, int length);





        #endregion

        #region ICardDevice 成员

        /// <summary>
        /// 读卡号 
        /// 主办方读卡调用
        /// </summary>
        /// <param name="msg">返回任何消息</param>
        /// <param name="setting">读卡器设置</param>
        /// <returns>读取到的卡号，为空读卡失败</returns>
        public string ReadNumber(out string msg,CardDeviceSetting setting)
        {
            // One static lock is shared by every instance, so only one read runs at a time across
            // the process; the native library works on a single device handle stored in the
            // instance field.
            lock (syncState)
            {
                try
                {
                    // ReadNumber overwrites the caller's setting with fixed values on every call,
                    // so port, key, sector, block and data type passed in are ignored and the
                    // changes stay visible to the caller afterwards. USB with baud 0 selects the
                    // USB branch of ConnectToDevice.
                    setting.Port = "USB";
                    setting.CardReadMode = CardReadMode.CardNumber;
                    setting.BaudRate = 0;
                    setting.RFCardKey = string.Empty;
                    setting.RFCardKeyMode = RFCardKeyMode.AKey;
                    setting.CardNumberSector = 0;
                    setting.DataType = SectorBlockDataType.ASCII;
                    setting.CardNumberBlock = 1;
                    setting.Start = 0;
                    setting.End = 0; 

                    // Checking for the library file first gives a readable message instead of a
                    // DllNotFoundException on the first native call.
                    if (!DeviceSDKHelper.HasFile(DllPath))
                    {
                        msg = "未配置读卡器的调用库！";
                        return string.Empty;
                    }


                    // ConnectToDevice reports failure when fw_init throws or returns no handle
                    // above 0.
                    if (!ConnectToDevice(setting.Port, setting.BaudRate))
                    {
                        msg = "未能连接到设备，请确认连接是否正常，配置是否正确！";
                        return string.Empty;
                    }


                    // With CardReadMode forced to CardNumber above, this branch and the CardID
                    // case below are not reached from ReadNumber as written; they only matter if
                    // the forced values are changed.
                    if (setting.CardReadMode == CardReadMode.CardID)
                    {
                        setting.CardNumberSector = 0;
                        setting.CardNumberBlock = 0;
                    }

                    uint snr = 0u;

                    switch (setting.CardReadMode)
                    {
                        case CardReadMode.CardID:
                            try
                            {
                                int st;
                                //寻卡
                                st = fw_card(icdev, (byte)1, ref snr);
                                if (st != 0)
                                {
                                    msg = "寻卡失败!fw_card error!";
                                    return string.Empty;
                                }
                            }
                            catch (Exception ex)
                            {
                                msg = ex.Message;
                                return string.Empty;
                            }

                            // The 4 byte serial is converted with the machine's byte order, which
                            // is little endian on the desktop platform, so the hex string shows
                            // the lowest byte first.
                            return ReadCardID(BitConverter.GetBytes(snr), out msg);

                        case CardReadMode.CardNumber:
                            #region 读取卡中数据
                            return ReadCardNumber(out msg, setting, ref snr);
                            #endregion 
                    }

                    // Reached only for a CardReadMode other than CardID and CardNumber.
                    msg = "未能读取到卡号！";
                    return string.Empty;
                }
                catch (Exception ex)
                {
                    msg = ex.Message;
                    return string.Empty;
                }
            }

        }

        /// <summary>
        /// 读卡数据，先用射频读取，如果没有读到数据，再用4442读取
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="setting"></param>
        /// <param name="snr"></param>
        /// <returns></returns>
        private string ReadCardNumber(out string msg, CardDeviceSetting setting, ref uint snr)
        {
            // snr is passed by reference so the serial found by fw_card inside the RF read is
            // written back to the caller's variable.
            string CardNumber = ReadCardNumber_RF(out msg, setting, ref snr);

            // The fallback is driven by msg, not by the returned number: any failure message from
            // the RF path, including load key, card search, authentication or block read, triggers
            // a contact card read. The 4442 read then resets msg, so an RF error text never
            // reaches the caller when the contact read succeeds.
            if (!string.IsNullOrEmpty(msg))
            {
                //射频读不到数据，判断接触式 
                CardNumber = ReadCardNumber_4442(out msg, setting);
            }

            if (!string.IsNullOrEmpty(CardNumber))
            {
                // Trailing NUL bytes come from the unused tail of the 16 byte block. They are
                // trimmed before matching, because the anchored pattern would otherwise reject the
                // whole value.
                CardNumber = CardNumber.TrimEnd('\0');
                // The whole remaining string must be letters and digits only; any space, dash or
                // other character left inside makes the match empty and the read is reported as
                // failed. For example "AB12\0\0" becomes "AB12", while "AB 12" becomes empty.
                Regex regex = new Regex(@"^[a-zA-Z0-9]+$", RegexOptions.Multiline);
                CardNumber = regex.Match(CardNumber).Value;

                // An empty result after cleaning sets a failure message even when the raw read
                // succeeded. If CardNumber was already empty, msg keeps whatever the fallback read
                // left.
                if (string.IsNullOrEmpty(CardNumber))
                {
                    msg = "读取卡号失败！";
                }
            }
            return CardNumber;
        }

        /// <summary>
        /// 读接触式卡 4442卡
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="setting"></param>
        /// <returns></returns>
        private string ReadCardNumber_4442(out string msg, CardDeviceSetting setting)
        {
            msg = string.Empty;
            // data holds one read of 16 bytes; buff is filled but never passed to the library.
            // Arrays from new are already zeroed, so the clearing loops do not change their
            // content.
            byte[] data = new byte[16];
            byte[] buff = new byte[32];
            int CardNumber = 0;
            for (CardNumber = 0; CardNumber < 16; CardNumber++)
                data[CardNumber] = 0;
            for (CardNumber = 0; CardNumber < 32; CardNumber++)
                buff[CardNumber] = 0;
            //4442读卡号范围
            int st = fw_read_4442(icdev, 0x40, data, 16);
            if (st == 0)
            {
                // The conversion uses setting.DataType, which ReadNumber forces to ASCII.
                string returnvalue = SectorBlockDataConverter.ToString(setting.DataType, data);
                string checkvalue = returnvalue.ToLower();
                // The loop repeats because removing one "NO." can join characters into a new one,
                // for example "NNO.O.123" becomes "NO.123" after one pass and "123" after the
                // next. The check is on a lowercase copy while the removal covers all four case
                // forms.
                while (checkvalue.Contains("no."))
                {
                    returnvalue = returnvalue.Replace("NO.", "").Replace("No.", "").Replace("nO.", "").Replace("no.", "");
                    checkvalue = returnvalue.ToLower();
                }
                return returnvalue;
            }
            else
            {
                msg = "读取卡号失败！";
                return string.Empty;
            }
        }

        /// <summary>
        /// 读射频卡
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="setting"></param>
        /// <param name="snr"></param>
        /// <returns></returns>
        private string ReadCardNumber_RF(out string msg, CardDeviceSetting setting, ref uint snr)
        {
            //初始化密钥
            byte[] keyA = new byte[] { 255, 255, 255, 255, 255, 255 };
            int st;
            string cardNumberData,returnValue;

            // An empty key keeps the default of six 0xFF bytes. A shorter key is padded on the
            // left with 'F' and a longer one is cut to its first 12 hex characters, for example
            // "1234" becomes "FFFFFFFF1234".
            if (!string.IsNullOrEmpty(setting.RFCardKey))
            {
                //获取密钥
                string cardKeyString = setting.RFCardKey.PadLeft(12, 'F').Substring(0, 12); 
                keyA = BinaryConverter.ToByteArray(cardKeyString);
            }

            //读卡密钥装载
            st = fw_load_key(icdev, (byte)setting.RFCardKeyMode, Convert.ToByte(setting.CardNumberSector), keyA);
            if (st != 0)
            {
                msg = "装载密码失败！";
                return string.Empty;
            }
            //寻卡
            st = fw_card(icdev, (byte)1, ref snr);
            if (st != 0)
            {
                msg = "寻卡失败!fw_card error!";
                return string.Empty;
            }
            //读卡密钥认证
            st = fw_authentication(icdev, (byte)setting.RFCardKeyMode, Convert.ToByte(setting.CardNumberSector));
            if (st != 0)
            {
                msg = "认证失败！";
                return string.Empty;
            }

            //读卡
            cardNumberData = ReadCardNumber(setting.DataType, setting.CardNumberSector,
                setting.CardNumberBlock, setting, out msg);
            //获得读卡数据
            returnValue = cardNumberData.ToLower();
            while (returnValue.Contains("no."))
            {
                cardNumberData = cardNumberData.Replace("NO.", "").Replace("No.", "").Replace("nO.", "").Replace("no.", "");
                returnValue = cardNumberData.ToLower();
            }

            return cardNumberData;
        }


        /// <summary>
        /// 读取卡数据
        /// </summary>
        /// <param name="dataType">转换类型码</param>
        /// <param name="sector">扇区</param>
        /// <param name="block">扇区内块：必须为 0 1 2 块，3位块，称为控制字，不能读写</param>
        /// <param name="msg">输出的消息</param>
        /// <returns>读取到的数据</returns>
        private string ReadCardNumber(SectorBlockDataType dataType, int sector, int block, CardDeviceSetting setting, out string msg)
        {
            try
            {
                msg = "";
                int st = 0;


                byte[] data = new byte[16];
                byte[] buff = new byte[32];
                for (st = 0; st < 16; st++)
                    data[st] = 0;
                for (st = 0; st < 32; st++)
                    buff[st] = 0;

                //读卡数据
                st = fw_read(icdev, Convert.ToByte(sector * 4 + block), data);
                if (st == 0)
                {
                    // Trimming applies only when End is positive and above Start. Both bounds are
                    // inclusive, so Start 2 and End 9 keep 8 bytes; the ReadNumber defaults of 0
                    // and 0 leave the full 16 bytes.
                    if(setting.End > 0 && setting.Start < setting.End)
                    {
                        //读取7040卡的客户号
                        data = data.Skip(setting.Start).Take(setting.End - setting.Start + 1).ToArray();
                    }
                    // With SpecifyTerminator the bytes are always decoded as ASCII, whatever
                    // dataType was passed.
                    if(setting?.DataType == SectorBlockDataType.SpecifyTerminator)
                    {
                        //需要读取到特定的终止符
                        string CardNumber = SectorBlockDataConverter.ToString(SectorBlockDataType.ASCII, data);
                        if(!string.IsNullOrEmpty(setting?.SpecifyTerminator))
                        {
                            // Everything from the first occurrence of the terminator onward is
                            // dropped.
                            int vp = CardNumber.IndexOf(setting?.SpecifyTerminator);
                            CardNumber = CardNumber.Substring(0, vp);
                        }
                        return CardNumber;

                    }
                    else
                    {
                        return SectorBlockDataConverter.ToString(dataType, data);
                    }
                    
                }

                msg = "读取卡号失败！";
                return string.Empty;
            }
            catch (Exception ex)
            {

                msg = ex.Message;
                return string.Empty;
            }
        }

        /// <summary>
        /// 读取卡ID
        /// </summary>
        /// <param name="cardIdBuffer"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private string ReadCardID(byte[] cardIdBuffer, out string msg)
        {
            try
            {
                msg = string.Empty;


                // Hex conversion of the serial bytes; any exception becomes msg and an empty
                // string is returned.
                return SectorBlockDataConverter.ToString(SectorBlockDataType.Hex, cardIdBuffer);
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return string.Empty;
        }


        /// <summary>
        /// 写卡 
        /// 主办方充值调用
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="setting"></param>
        /// <param name="inputNumber"></param>
        /// <returns></returns>
        public bool WriteNumber(out string msg, CardDeviceSetting setting, string inputNumber)
        {
            // Writing is always refused here. The private write helpers below are not called from
            // this method.
            msg = "尚未支持该设备写卡，请确认！";
            return false;
        }

        /// <summary>
        /// 写射频卡 
        /// 主办方充值调用
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="setting"></param>
        /// <param name="inputNumber"></param>
        /// <param name="cardKey"></param>
        /// <returns></returns>
        private bool WriteNumber_RF(out string msg, CardDeviceSetting setting, string inputNumber, string cardKey)
        {
            try
            {

                // The number is converted to exactly one 16 byte block according to setting; a
                // null or empty result stops the write before the card is touched.
                byte[] data = SectorBlockDataConverter.GetBytes(setting, inputNumber, 16);
                if (data == null || data.Length == 0)
                {
                    msg = "未能转成设置的数据结构！";
                    return false;
                }
                //初始化密钥
                byte[] keyA = new byte[] { 255, 255, 255, 255, 255, 255 };
                if (!string.IsNullOrEmpty(cardKey))
                {
                    keyA = BinaryConverter.ToByteArray(cardKey.PadLeft(12, 'F').Substring(0, 12));
                }
                // The RF write always loads and authenticates with mode 0, ignoring
                // setting.RFCardKeyMode, unlike the RF read path.
                int st = fw_load_key(icdev, 0, Convert.ToByte(setting.CardNumberSector), keyA);
                if (st != 0)
                {
                    msg = "装载密码失败！";
                    return false;
                }

                uint snr = 0u;
                //寻卡
                st = fw_card(icdev, (byte)1, ref snr);
                if (st != 0)
                {
                    msg = "寻卡失败!fw_card error!";
                    return false;
                }
                st = fw_authentication(icdev, 0, Convert.ToByte(setting.CardNumberSector));
                if (st != 0)
                {
                    msg = "认证失败！";
                    return false;
                }
                // Same block addressing as the read, sector times 4 plus block.
                st = fw_write(icdev, Convert.ToByte(setting.CardNumberSector * 4 + setting.CardNumberBlock), data);
                if (st == 0)
                {
                    msg = "写卡成功！";
                }
                else
                {
                    msg = "写卡失败！";
                    return false;
                }

                // The card is halted after a successful write so it stops answering until it
                // leaves and reenters the field. A failed halt makes the method return false
                // although the block was already written.
                st = fw_halt(icdev);
                if (st == 0)
                {
                    msg = "写卡成功！";
                    return true;
                }
                else
                {
                    msg = "中止卡操作失败！fw_halt error！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }
            finally
            {

            }
        }

        /// <summary>
        /// 写接触式卡 
        /// 主办方充值调用
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="setting"></param>
        /// <param name="inputNumber"></param>
        /// <param name="cardKey"></param>
        /// <returns></returns>
        private bool WriteNumber_4442(out string msg, CardDeviceSetting setting, string inputNumber, string cardKey)
        {
            try
            {
                byte[] data = SectorBlockDataConverter.GetBytes(setting, inputNumber, 16);
                if (data == null || data.Length == 0)
                {
                    msg = "未能转成设置的数据结构！";
                    return false;
                }
                //初始化密钥
                byte[] keyA = new byte[] { 255, 255, 255, 255, 255, 255 };
                if (!string.IsNullOrEmpty(cardKey))
                {
                    keyA = BinaryConverter.ToByteArray(cardKey.PadLeft(12, 'F').Substring(0, 12));
                }
                // Uses the same 0x40 address and 16 byte length as ReadCardNumber_4442.
                int st = fw_write_4442(icdev, 0x40, data, 16);
                if (st == 0)
                {
                    msg = "写卡成功！";
                    return true;
                }
                else
                {
                    msg = "写卡失败！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }
            finally
            {

            }
        }

        #endregion

        #region dll方法包装

        /// <summary>
        /// 连接读卡器
        /// </summary>
        /// <param name="port"></param>
        /// <param name="band"></param>
        /// <returns></returns>
        private bool ConnectToDevice(string port, int band)
        {
            bool lresult = false;
            try
            {
                //如果没有设置端口，续打开自加载dll的，开启usb通信
                if (port == "USB")
                {
                    if (icdev != 0)
                        Close();
                    icdev = fw_init(100, 0);
                    lresult = icdev > 0;
                }
                else
                {
                    short portNumber;
                    // "COM3" becomes 3 and is then made zero based as 2; numbers above 100 are
                    // passed unchanged. A port that does not parse skips fw_init and is
                    // reported as not connected.
                    if (short.TryParse(port.Replace("COM", ""), out portNumber))
                    {
                        if (portNumber <= 100)
                            portNumber = (short)(portNumber - 1);
                        if (icdev != 0)
                            Close();
                        icdev = fw_init(portNumber, band);
                        lresult = icdev > 0;
                    }
                }
            }
            catch (Exception)
            {
                lresult = false;
            }
            return lresult;
        }

        /// <summary>
        /// 关闭读卡器通信
        /// </summary>
        /// <returns></returns>
        private bool Close()
        {
            bool lresult = false;
            try
            {
                // After fw_exit the handle is cleared to 0 so the instance no longer holds the
                // closed handle.
                fw_exit(icdev);
                icdev = 0;
                lresult = true;
            }
            catch (Exception)
            {
                lresult = false;
            }
            return lresult;
        }

        #endregion

        #region IDisposable 成员

        public void Dispose()
        {
            // Dispose closes the library connection; any exception from fw_exit is swallowed by
            // Close.
            this.Close();
        }

        #endregion
    }
}
