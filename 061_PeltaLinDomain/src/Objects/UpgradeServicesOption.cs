/*
 * Holds the client upgrade state and persists it in an XML file in the UpgradeService folder under
 * roaming AppData. The state covers download status, current and target versions, installer MD5,
 * rule batch id, install mode and a flag for each server notification. CreateXml resets every
 * property to defaults through InitParam and writes one element per property under a Status root.
 * ReadXml copies those elements back into the properties, UpdateXml writes current values into the
 * existing elements by matching names through reflection, and InitXml rebuilds the file. Static
 * helpers map stored text to enums, hash files as MD5 and read install time from setup logs.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Objects
{
    public partial class UpgradeServicesOption
    {
        /// <summary>
        /// Sets only SaveDir. Every other property keeps its type default until InitParam or
        /// ReadXml runs, so CurStatus starts as NewestDownload and UpgradeType as QUITE (the first
        /// members), and the Version properties start as null.
        /// </summary>
        public UpgradeServicesOption()
        {
            SaveDir = setupSavePath;
        }

        /// <summary>
        /// Members are stored in the XML under their ToString names and read back by GetStatus.
        /// Renaming one changes the stored text, and files with the old name then read as Null.
        /// </summary>
        public enum Status
        {
            NewestDownload,//最新版本已下载完
            NotDownload, //尚未下载安装包
            ReadyInstall, //已开始下载,已允许安装。稍后进行安装(稍后更新时用到此状态)
            DoneInstall, //已安装完成
            Null
        };


        /// <summary>
        /// 当前安装包下载状态
        /// </summary>
        public Status CurStatus { get; set; }
        /// <summary>
        /// 当前版本
        /// </summary>
        public Version CurVersion { get; set; }
        /// <summary>
        /// 需要更新到的版本
        /// </summary>
        public Version ToVersion { get; set; }
        /// <summary>
        /// 最新版本安装包文件的md5
        /// </summary>
        public string DownLoadFileMD5 { get; set; }
        /// <summary>
        /// 升级批次Uid
        /// </summary>
        public long UpgradeRuleUid { get; set; }
        /// <summary>
        /// 安装方式
        /// </summary>
        public enum InstallType
        {
            /// <summary>
            /// These names are written by ToString and must match the strings compared in
            /// GetInstallType. Any other text maps to NULL.
            /// </summary>
            QUITE,//静默安装
            CUSTOMIZED,//交互安装
            NULL,

        };
        public InstallType UpgradeType { get; set; }
        /// <summary>
        /// 最近一次查询版本升级结果时间
        /// </summary>
        public string LastQueryTime { get; set; }
        /// <summary>
        /// 用户选择不更新的当天这个时间，将小于两者时间00:00到23:59:59。
        /// </summary>
        public string NotNoticeInstallDate { get; set; }
        /// <summary>
        /// 用户选择不更新的当天的版本。
        /// </summary>
        public Version NotNoticeVersion { get; set; }
        /// <summary>
        /// 安装时，安装程序启动失败次数
        /// </summary>
        public int FailInstallCount { get; set; }
        /// <summary>
        /// 最近更新完毕的时间
        /// </summary>
        public string LastInstallTime { get; set; }
        /// <summary>
        /// 更新安装包下载保存的文件夹
        /// </summary>
        public string SaveDir { get; set; }
        /// <summary>
        /// 更新安装包下载保存路径
        /// </summary>
        public string FileSavePath { get; set; }

        /// <summary>
        /// 安装包名称
        /// </summary>
        public string SetupFileName { get; set; }




        /// <summary>
        /// 此变量的主要作用为防止重复安装或者没有下载时进行安装
        /// </summary>
        public bool HasInstall { get; set; }


        /// <summary>
        /// 是否成功查询到开始下载命令，成功则不再发送下载。1 成功 0 失败
        /// </summary>
        public bool QueryStartDownloadRes { get; set; }
        /// <summary>
        /// 是否成功查询到完成下载命令，成功则不再发送下载。1 成功 0  失败
        /// </summary>
        public bool QueryFinishDownloadRes { get; set; }
        /// <summary>
        /// 是否成功查询到开始安装命令，成功则不再发送下载。1  成功 0  失败
        /// </summary>
        public bool QueryStartInstallRes { get; set; }
        /// <summary>
        /// 是否成功查询到完成安装命令，成功则不再发送下载。1 成功 0 失败
        /// </summary>
        public bool QueryFinishInstallRes { get; set; }
        /// <summary>
        /// 下次检查升级时是否需要做处理,仅在提醒安装用到此标志
        /// </summary>
        public bool CheckUpdateNextTime { get; set; }

        /// <summary>
        ///  是否需要立即安装,没有下载完成不能点击安装。该字段仅后台下载升级状态时起作用。1 立即安装 0  提醒安装
        /// </summary>
        public byte ImmediateInstall { get; set; }

        /// <summary>
        /// 安装包的升级备注
        /// </summary>
        public string UpgradeRemark { get; set; }



        /// <summary>
        /// Matches the stored name exactly and case-sensitively. Unknown text such as readyinstall,
        /// and a null string, fall to the default branch and return Status.Null.
        /// </summary>
        public static Status GetStatus(string str)
        {
            switch (str)
            {
                case "NewestDownload":
                    return Status.NewestDownload;
                case "NotDownload":
                    return Status.NotDownload;
                case "ReadyInstall":
                    return Status.ReadyInstall;
                case "DoneInstall":
                    return Status.DoneInstall;
                default:
                    return Status.Null;
            }
        }
        /// <summary>
        /// Matches case-sensitively, and anything other than QUITE or CUSTOMIZED returns NULL. A
        /// null str throws, because Equals is called on it.
        /// </summary>
        public static InstallType GetInstallType(string str)
        {
            if (str.Equals("QUITE"))
            {
                return InstallType.QUITE;
            }

            if (str.Equals("CUSTOMIZED"))
            {
                return InstallType.CUSTOMIZED;
            }

            return InstallType.NULL;
        }

		/// <summary>
		/// 服务启动时变量的赋初值。
		/// </summary>
        private void InitParam()
        {
            // Default timestamp text for the time fields. The '/' and ':' in the custom format are
            // the current culture's separators, so the text reads 1970/01/01 00:00:00 only under a
            // culture that uses those separators.
            string startTime = string.Format("{0:yyyy/MM/dd HH:mm:ss}", new DateTime(1970, 1, 1));

            var curStatus = "NotDownload";
            var curVersionStr = PosClientContext.ApplicationVersion;
            var toVersionStr = PosClientContext.ApplicationVersion;
            // The literal text "null", rather than a null reference, keeps these properties
            // non-null. CreateNode calls Replace on each value and UpdateXml calls ToString on
            // each property value.
            string downLoadFileMd5 = "null";
            string lastQueryT = startTime;
            string notNoticeInstallD = startTime;
            string lastInstallT = startTime;
            long upgradeRuleU = 0;
            int failInstallC = 0;
            // GetInstallType turns this text into InstallType.NULL.
            string upgradeT = "null";
            bool hasInstall = false;
            string lastInstallTime = startTime;
            bool queryStartDownloadRes = false;
            bool queryFinishDownloadRes = false;
            bool queryStartInstallRes = false;
            bool queryFinishInstallRes = false;
            byte immediateInstall = 0;
            bool checkUpdateNextTime = false;
            // Parsed into NotNoticeVersion below. Version needs at least a major and a minor part,
            // as this text has.
            var notNoticeVersion = "1.0.0.0";
            var setupFileName = "null";
            var upgradeRemark = "null";
            CurStatus = GetStatus(curStatus);
            // new Version throws when ApplicationVersion is not a parsable version string. Under
            // CreateXml that exception is caught and logged, and the file is not written.
            CurVersion = new Version(curVersionStr);//Version for .Net 4.0与前一版本统一。
            ToVersion = new Version(toVersionStr);
            DownLoadFileMD5 = downLoadFileMd5;
            LastQueryTime = lastQueryT;
            NotNoticeInstallDate = lastInstallT;
            // SaveDir and FileSavePath both come from the static paths, which resolve to the same
            // UpgradeService folder.
            SaveDir = setupSavePath;
            FileSavePath = setupFileSavePath;
            UpgradeRuleUid = upgradeRuleU;
            FailInstallCount = failInstallC;
            UpgradeType = GetInstallType(upgradeT);
            HasInstall = hasInstall;
            LastInstallTime = lastInstallTime;
            QueryStartDownloadRes = queryStartDownloadRes;
            QueryFinishDownloadRes = queryFinishDownloadRes;
            QueryStartInstallRes = queryStartInstallRes;
            QueryFinishInstallRes = queryFinishInstallRes;
            ImmediateInstall = immediateInstall;
            NotNoticeVersion = new Version(notNoticeVersion);
            SetupFileName = setupFileName;
            CheckUpdateNextTime = checkUpdateNextTime;
			UpgradeRemark = upgradeRemark;
        }

        /// <summary>
        /// 系统AppData文件夹地址 C:\Users\Administrator\AppData\Roaming\
        /// </summary>
        public static string systemAppDataDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
        /// <summary>
        /// 更新安装包下载保存的文件夹地址
        /// </summary>
        public static string newUpgradeBasicDir = systemAppDataDir + "\\UpgradeService\\";
        /// <summary>
        /// 保存升级服务xml的文件目录
        /// </summary>
        public static string xmlFileSaveDir = newUpgradeBasicDir;
        /// <summary>
        /// xml文件存储位置
        /// </summary>
        public static string xmlFilePath = newUpgradeBasicDir + "\\updateService.xml";
        /// <summary>
        /// 安装包下载保存的文件夹
        /// </summary>
        private static string setupSavePath = newUpgradeBasicDir;

        /// <summary>
        /// 下载的安装包存储路径 
        /// </summary>
        private static string setupFileSavePath = setupSavePath;

        /// <summary>
        /// 安装脚本存储路径
        /// </summary>
        public static string installBatDir = newUpgradeBasicDir;
        /// <summary>
        ///  安装脚本名
        /// </summary>
        public static string installBatName = "setupPosTouch.bat";

        /// <summary>
        /// 安装包安装日志存储目录
        /// </summary>
        private static string installLogDirPath = PosClientContext.ApplicationPath + ".\\Logs\\";

        #region methods部分

        /// <summary>
        /// 创建xml
        /// </summary>
        private void CreateNode(XmlDocument xmlDoc, XmlNode parentNode, string name, string value)
        {
            //转义
            value = value.Replace("&", "&amp;")
                .Replace("<", "&lt;")
                .Replace(">", "&gt;")
                .Replace("\"", "&quot;")
                .Replace("'", "&apos;");
            // InnerText escapes again when saved, so the text above is stored doubly escaped, e.g.
            // "&" is written as "&amp;amp;". ReadXml reads it back as "&amp;".
            XmlNode node = xmlDoc.CreateNode(XmlNodeType.Element, name, null);
            node.InnerText = value;
            parentNode.AppendChild(node);
        }


        /// <summary>
        /// 创建一个新的xml（文件路径需要新建）
        /// </summary>
        public void CreateXml()
        {
            // If the folder cannot be created, the error is logged and the method returns without
            // writing anything.
            try
            {
                if (!Directory.Exists(xmlFileSaveDir))
                {
                    Directory.CreateDirectory(xmlFileSaveDir);

                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().Error("新升级服务--创建新升级服务目录出错，将结束本次的下载以及安装服务，错误信息：" + e);
                return;
            }

            var xmlDoc = new XmlDocument();
            try
            {
                // Resets every property to its default before writing, so CreateXml discards any
                // in-memory state and the file always starts from defaults.
                InitParam();//将需要初始化的作用域设为全局。
                // A null resolver stops the document from fetching external resources.
                xmlDoc.XmlResolver = null;
                //设置xml的声明部分   
                XmlDeclaration xmldecl;//定义一个声明变量xmldecl   
                xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);//创建Xml声明部分,为xmldecl赋值   
                xmlDoc.AppendChild(xmldecl);
                //创建节点
                XmlNode root = xmlDoc.CreateElement("Status");
                xmlDoc.AppendChild(root);

                // Writes one element per persisted property, named exactly as the property.
                // UpdateXml relies on these names to find each property's element by reflection,
                // and ReadXml switches on them.
                CreateNode(xmlDoc, root, "CurStatus", CurStatus.ToString());
                CreateNode(xmlDoc, root, "CurVersion", CurVersion.ToString());
                CreateNode(xmlDoc, root, "ToVersion", ToVersion.ToString());
                CreateNode(xmlDoc, root, "DownLoadFileMD5", DownLoadFileMD5);
                CreateNode(xmlDoc, root, "LastQueryTime", LastQueryTime);
                CreateNode(xmlDoc, root, "SaveDir", SaveDir);
                CreateNode(xmlDoc, root, "FileSavePath", FileSavePath);
                CreateNode(xmlDoc, root, "UpgradeRuleUid", UpgradeRuleUid.ToString());
                CreateNode(xmlDoc, root, "FailInstallCount", FailInstallCount.ToString());
                CreateNode(xmlDoc, root, "UpgradeType", UpgradeType.ToString());
                CreateNode(xmlDoc, root, "HasInstall", HasInstall.ToString());
                CreateNode(xmlDoc, root, "LastInstallTime", LastInstallTime);
                CreateNode(xmlDoc, root, "QueryStartDownloadRes", QueryStartDownloadRes.ToString());
                CreateNode(xmlDoc, root, "QueryFinishDownloadRes", QueryFinishDownloadRes.ToString());
                CreateNode(xmlDoc, root, "QueryStartInstallRes", QueryStartInstallRes.ToString());
                CreateNode(xmlDoc, root, "QueryFinishInstallRes", QueryFinishInstallRes.ToString());
                CreateNode(xmlDoc, root, "NotNoticeVersion", NotNoticeVersion.ToString());
                CreateNode(xmlDoc, root, "NotNoticeInstallDate", NotNoticeInstallDate.ToString());
                CreateNode(xmlDoc, root, "ImmediateInstall", ImmediateInstall.ToString());
                CreateNode(xmlDoc, root, "SetupFileName", SetupFileName.ToString());
                CreateNode(xmlDoc, root, "CheckUpdateNextTime", CheckUpdateNextTime.ToString());
                CreateNode(xmlDoc, root, "UpgradeRemark", UpgradeRemark.ToString());

                xmlDoc.AppendChild(root);
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().Error("新升级服务--创建xml文件出错，将结束本次的下载以及安装服务，错误信息：" + e);
                return;
            }
            //保存
            try
            {
                // A save failure is only logged, and callers get no signal of it.
                xmlDoc.Save(xmlFilePath);
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().Error("新升级服务--创建后保存xml出错：" + e);
            }

        }

        /// <summary>
        /// 读取xml
        /// </summary>
        public void ReadXml()
        {
            try
            {
                var xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                // A missing or malformed file throws here and lands in the catch below, which
                // rebuilds the file with defaults.
                xmlDoc.Load(xmlFilePath);

                //获取节点
                var root = xmlDoc.SelectSingleNode("Status");//获取名为Status的节点
                var lstChildNode = root.ChildNodes;//获取Status的所有子节点   
                // Elements with unknown names are ignored, and properties without an element keep
                // their current values, so element order in the file does not matter.
                foreach (XmlNode childNode in lstChildNode)
                {
                    switch (childNode.Name)
                    {
                        case "CurStatus":
                            CurStatus = GetStatus(childNode.InnerText);
                            break;
                        case "CurVersion":
                            // Malformed version text throws here. Like any failure in this loop,
                            // that resets the whole file and every property through CreateXml.
                            CurVersion = new Version(childNode.InnerText);
                            break;
                        case "ToVersion":
                            ToVersion = new Version(childNode.InnerText);
                            break;
                        case "DownLoadFileMD5":
                            DownLoadFileMD5 = childNode.InnerText;
                            break;
                        case "LastQueryTime":
                            LastQueryTime = childNode.InnerText;
                            break;
                        case "SaveDir":
                            SaveDir = childNode.InnerText;
                            break;
                        case "FileSavePath":
                            FileSavePath = childNode.InnerText;
                            break;
                        case "UpgradeRuleUid":
                            UpgradeRuleUid = Int64.Parse(childNode.InnerText);
                            break;
                        case "UpgradeType":
                            UpgradeType = GetInstallType(childNode.InnerText);
                            break;
                        case "HasInstall":
                            // Convert.ToBoolean accepts True or False in any letter case, as
                            // written by bool.ToString. Other text throws, as do malformed numbers
                            // in Int64.Parse, Convert.ToInt32 and Convert.ToByte.
                            HasInstall = Convert.ToBoolean(childNode.InnerText);
                            break;
                        case "FailInstallCount":
                            FailInstallCount = Convert.ToInt32(childNode.InnerText);
                            break;
                        case "LastInstallTime":
                            LastInstallTime = childNode.InnerText;
                            break;
                        case "QueryStartDownloadRes":
                            QueryStartDownloadRes = Convert.ToBoolean(childNode.InnerText);
                            break;
                        case "QueryFinishDownloadRes":
                            QueryFinishDownloadRes = Convert.ToBoolean(childNode.InnerText);
                            break;
                        case "QueryStartInstallRes":
                            QueryStartInstallRes = Convert.ToBoolean(childNode.InnerText);
                            break;
                        case "QueryFinishInstallRes":
                            QueryFinishInstallRes = Convert.ToBoolean(childNode.InnerText);
                            break;
                        case "NotNoticeInstallDate":
                            NotNoticeInstallDate = childNode.InnerText;
                            break;
                        case "ImmediateInstall":
                            ImmediateInstall = Convert.ToByte(childNode.InnerText);
                            break;
                        case "CheckUpdateNextTime":
                            CheckUpdateNextTime = Convert.ToBoolean(childNode.InnerText);
                            break;
                        case "NotNoticeVersion":
                            NotNoticeVersion = new Version(childNode.InnerText);
                            break;
                        case "SetupFileName":
                            SetupFileName = childNode.InnerText;
                            break;
						case "UpgradeRemark":
							UpgradeRemark = childNode.InnerText;
							break;

					}
                }

            }
            catch (Exception e)
            {
                // Properties read before the failure are overwritten, because CreateXml runs
                // InitParam before writing. The error is logged after the rebuild.
                CreateXml();
                LoggerFactory.GetLogger().Error("新升级服务--读取xml文件出错：" + e);
            }
        }

        /// <summary>
        /// Returns false when the file cannot be opened, read, updated or saved, and logs which
        /// kind of failure occurred.
        /// </summary>
        public bool UpdateXml()
        {
            //通过反射获取全部的Properties
            string domainDllFilePath = AppDomain.CurrentDomain.BaseDirectory;
            string objUpdateDll = Path.Combine(domainDllFilePath, "PeltaLin.Domain.dll");
            // Loads the Domain assembly file from the application base folder and takes this
            // type's properties from it. Only properties declared on the type itself are taken,
            // both public and non-public instance ones.
            Assembly assem = Assembly.LoadFile(objUpdateDll);
            var type = assem.GetType("PeltaLin.Domain.Objects.UpgradeServicesOption");
            BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var properties = type.GetProperties(flags);

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            // FileMode.Open throws FileNotFoundException, which is an IOException, when the file
            // is missing, so that case returns false through the first catch with its in-use
            // message. ReadWrite sharing lets other readers and writers keep the file open
            // meanwhile.
            try
            {
                //文件共享，避免另外进程正在读取此文件。
                using (var fs = new FileStream(xmlFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    xmlDoc.Load(fs);

                    var root = xmlDoc.SelectSingleNode("Status");//获取名为Status的节点
                    var lstChildNode = root.ChildNodes;//获取Status的所有子节点
                    //使用反射进行修改
                    foreach (var property in properties)
                    {
                        // For each property, the first element with exactly the same name receives
                        // the ToString text of the property's value. Properties without an element
                        // are skipped, and extra elements stay unchanged.
                        foreach (XmlNode childNode in lstChildNode)
                        {
                            if (childNode.Name == property.Name)
                            {
                                // Unlike CreateNode, this text is not pre-escaped, so after an
                                // update ReadXml gets the plain value back. Version, bool and enum
                                // values give text that ReadXml parses back. A null property value
                                // throws here, and the method returns false through the general
                                // catch.
                                childNode.InnerText = property.GetValue(this, null).ToString();
                                break;
                            }
                        }
                    }
                }
                //保存
                using (var fs = new FileStream(xmlFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    // Saves through a second stream opened with FileMode.Create after the reading
                    // stream has closed. FileMode.Create truncates the file first.
                    xmlDoc.Save(fs);
                }
            }
            catch (IOException e)
            {
                LoggerFactory.GetLogger().Error("新升级服务--xml文件被另一个进程使用：" + e);
                return false;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().Error("新升级服务--修改xml文件出错：" + e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 还原xml
        /// </summary>
        public void InitXml()
        {
            // Errors from File.Delete are not caught here and reach the caller.
            if (File.Exists(xmlFilePath))
            {
                File.Delete(xmlFilePath);
            }
            if (!File.Exists(xmlFilePath))
            {
                // After the deletion the file is absent, so CreateXml writes a fresh one with
                // defaults.
                CreateXml();
            }
            // Defaults are set again, and UpdateXml rewrites every element from them without the
            // escaping that CreateNode adds. The false result of UpdateXml is ignored.
            InitParam();
            UpdateXml();
        }
        /// <summary>
        /// Returns true when both values fall on the same calendar day, comparing day, month and
        /// year and ignoring the time of day. For example, 23:59 on one day and 00:01 on the next
        /// give false.
        /// </summary>
        public bool TheNotAllowDateIsNotSameDay(DateTime d1, DateTime d2)
        {
            return (d1.Day != d2.Day ||
                    d1.Month != d2.Month ||
                    d1.Year != d2.Year) ? false : true;
        }


        /// <summary>
        /// Gives the same result as the static GetMD5. It returns an empty string for a null, empty
        /// or missing path. Otherwise it returns the lowercase hex MD5 of the whole file, which is
        /// read into memory at once.
        /// </summary>
        public string GetFileMD5(string path)
        {
            string fileMd5 = "";
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return fileMd5;
            }
            using (FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read))//打开文件流
            {
                BinaryReader binaryReader = new BinaryReader(file);//使用这个文件流实例化一个二进制读取器
                binaryReader.BaseStream.Seek(0, SeekOrigin.Begin);//使读取器位置从开头开始
                byte[] bytes = binaryReader.ReadBytes((int)file.Length);//读取文件流中全部字节
                fileMd5 = Md5_byte(bytes);
            }

            return fileMd5;
        }

        /// <summary>
        /// Static twin of GetFileMD5, usable without an instance.
        /// </summary>
        public static string GetMD5(string path)
        {
            string fileMd5 = "";
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return fileMd5;
            }
            using (FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read))//打开文件流
            {
                BinaryReader binaryReader = new BinaryReader(file);//使用这个文件流实例化一个二进制读取器
                binaryReader.BaseStream.Seek(0, SeekOrigin.Begin);//使读取器位置从开头开始
                byte[] bytes = binaryReader.ReadBytes((int)file.Length);//读取文件流中全部字节
                fileMd5 = Md5_byte(bytes);
            }

            return fileMd5;
        }

        /// <summary>
        /// Hashes with MD5 and formats the 16 result bytes as 32 lowercase hex digits, so
        /// BitConverter's dashed text such as AB-01-… becomes ab01…. A null array makes ComputeHash
        /// throw, and the exception is rethrown to the caller.
        /// </summary>
        public static string Md5_byte(byte[] bytes)
        {
            string str = "";
            var MD5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] result;
            string hashStr1 = string.Empty;
            try
            {
                result = MD5.ComputeHash(bytes);

                hashStr1 = BitConverter.ToString(result);
                hashStr1 = hashStr1.Replace("-", "");
                str = hashStr1.ToLower();
            }
            catch (Exception ex)
            {

                throw ex;

            }

            return str;
        }
        /// <summary>
        /// 从安装日志中读取安装耗时
        /// </summary>
        public static int GetInstallSpendTime()
        {
            // Scans every file in the log folder whose name contains Setup Log. In each file it
            // takes the first line containing -spnedTime- and parses the text between the first
            // and second '+', so a line ending -spnedTime-+1250 gives 1250. Later matching files
            // overwrite earlier results, files without the marker leave the value as it is, and a
            // missing folder gives 0.
            int spnedTime = 0;
            string dirPath = installLogDirPath;
            var keyName = "Setup Log";
            if (Directory.Exists(dirPath))
            {
                var dir = new DirectoryInfo(dirPath);
                var fileInfo = dir.GetFiles();
                foreach (var t in fileInfo)
                {
                    var fullName = t.Name;
                    if (!fullName.Contains(keyName)) continue;

                    using (var sr = new StreamReader(Path.Combine(dirPath, fullName)))
                    {
                        string line;
                        while ((line = sr.ReadLine()) != null)
                        {
                            if (line.Contains("-spnedTime-"))
                            {
                                // A marker line without '+' throws IndexOutOfRangeException, and
                                // non-numeric text throws from Convert.ToInt32. Neither exception
                                // is caught here.
                                spnedTime = Convert.ToInt32(line.Split('+')[1]);
                                break;
                            }
                        }
                    }
                }
                // Returns 0 when the folder exists but no file contains the marker.
                return spnedTime;
            }
            return 0;
        }


        #endregion
    }
}
