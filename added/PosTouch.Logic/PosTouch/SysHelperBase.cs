using System;
using System.IO;
using System.Windows.Forms;

namespace PosTouch
{
    /// <summary>
    /// Folders and version of the running till: APPCURRPATH is the program folder (ending in a
    /// separator, so callers append file names to it), APPTEMPPATH its Temp sub-folder.
    /// </summary>
    public class SysHelperBase
    {
        public static readonly string APPCURRPATH = AppDomain.CurrentDomain.BaseDirectory;

        public static string APPTEMPPATH
        {
            get
            {
                string path = Path.Combine(APPCURRPATH, "Temp");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string APPVERSION
        {
            get { return Application.ProductVersion; }
        }
    }
}
