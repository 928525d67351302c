/*
 * Gathers client facts once: the install directory, resource and executable paths, version
 * strings, the edition name and working folders. Initialize fills them and is guarded by
 * isInitialized, so later calls change nothing. Until it runs, the properties hold their defaults.
 * The method is virtual and several setters are protected, so a subclass can extend what gets set.
 */
using PeltaLin.Infrastructure.Extensions;
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;

namespace PeltaLin.Domain.Objects
{
    public class ClientContext
    {
        public virtual void Initialize()
        {
            //App.exe所在目录
            if (!isInitialized)
            {
                this.ApplicationPath = AppDomain.CurrentDomain.BaseDirectory;

                PeltaLinResourcesFilePath = Path.Combine(ApplicationPath, "PeltaLin.Resources.dll");
                // LoadFile throws if the file is missing. Because the flag is set last, a failed
                // run leaves the context uninitialized, and a later call starts over.
                Assembly.LoadFile(PeltaLinResourcesFilePath);

                this.ApplicationExeFileName = "PosTouch.exe";
                this.ApplicationExeFilePath = Path.Combine(ApplicationPath, ApplicationExeFileName);
                // Version and description come from the assembly containing PosClientContext, not
                // from the resources assembly just loaded.
                var assembly = typeof(PosClientContext).Assembly;

                var version = assembly.GetName().Version;

                this.ApplicationVersion = version.ToString();
                var build = version.Build.ToString();
                // A three-digit build starting with 5 marks a test package. Build 512 qualifies;
                // 191 and 5 do not.
                IsTestPackage = build.Length == 3 && build.StartsWith("5");

                this.ApplicationIntVersion = version.Major | version.Minor << 24 | version.Build << 16 | version.Revision << 8;

                this.ApplicationEdition = "PC_POS".Localize();
                var assemblyDescription = AssemblyExtensions.GetAttribute<AssemblyDescriptionAttribute>(assembly, false);
                // A description prefixed with Windows定制版- yields PC_POS_Special_ plus the
                // remainder. Otherwise, a localized edition other than PC_POS gets the PC_OEM_
                // prefix, and PC_POS stays as it is.
                if (assemblyDescription != null && !string.IsNullOrEmpty(assemblyDescription.Description) && assemblyDescription.Description.StartsWith("Windows定制版-"))
                {
                    //OEM版本
                    this.ApplicationEdition = "PC_POS_Special_" + assemblyDescription.Description.Replace("Windows定制版-", "");
                }
                else if (this.ApplicationEdition != "PC_POS")
                {
                    this.ApplicationEdition = "PC_OEM_" + this.ApplicationEdition;
                }

                this.ApplicationFullVersion = this.ApplicationEdition + "-" + this.ApplicationVersion;
                TerminalType = 200;

                CachePath = Path.Combine(ApplicationPath, @"temp\caches");
                CefInteropPath = Path.Combine(ApplicationPath, "CefForXp");
                DownloadPath = Path.Combine(ApplicationPath, "downloads");
                // Of the folders set here, the downloads folder is the one created.
                if (!Directory.Exists(DownloadPath))
                {
                    Directory.CreateDirectory(DownloadPath);
                }
                DptPrintTemplatePath = Path.Combine(ApplicationPath, "DPT");
                isInitialized = true;
            }
        }

        public bool UseOemMode
        {
            get
            {
                // Returns false whatever edition Initialize computed.
                return false;
            }
        }

        public bool IsTestPackage { get; protected set; }
        public string ApplicationVersion { get; protected set; }
        /// <summary>
        /// PC_POS-4.62.191.4017
        /// </summary>
        public string ApplicationFullVersion { get; protected set; }
        public int ApplicationIntVersion { get; protected set; }
        public string ApplicationEdition { get; protected set; }
        public string DatabaseVersion { get; private set; }
        public string ApplicationPath { get; private set; }
        public string ApplicationExeFilePath { get; protected set; }
        public string ApplicationExeFileName { get; protected set; }

        public string DefaultProductImageFilePath { get; private set; }

        /// <summary>
        /// 终端类型
        /// </summary>
        public int TerminalType { get; set; }

        public string PeltaLinResourcesFilePath { get; private set; }
        public string CachePath { get; private set; }
        public string CefInteropPath { get; private set; }
        public string DownloadPath { get; private set; }

        /// <summary>
        /// DPT打印模板存放目录
        /// </summary>
        public string DptPrintTemplatePath { get; private set; }

        protected bool isInitialized = false;
    }
}
