/*
 * Base for file-backed label templates: subclasses set the directory and file paths and supply the
 * default text. CheckAndCreateDrivePrintTemplate writes that default only when the file is absent,
 * so an edited file is kept. Dispose empties the string fields.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PosTouch.P
{
    abstract class LabelBaseTemp : BaseTemp, IDisposable
    {
        protected string defaultTempate = string.Empty;

        protected string drivePrintTempateDirectoryName = string.Empty;

        protected string drivePrintTempateFileName = string.Empty;

        protected string currentTempate = string.Empty;

        protected Dictionary<string, string> tempateFormat;

        protected abstract string getDefaultTemplate();

        public void CheckAndCreateDrivePrintTemplate()
        {
            string path = drivePrintTempateDirectoryName;
            // An existing file, even one with different content, is never overwritten.
            if (!File.Exists(drivePrintTempateFileName))
            {
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                File.WriteAllText(drivePrintTempateFileName, getDefaultTemplate());
            }
        }

        public virtual void Dispose()
        {
            defaultTempate = string.Empty;
            drivePrintTempateDirectoryName = string.Empty;
            drivePrintTempateFileName = string.Empty;
            // Emptying currentTempate makes subclasses treat the template as unloaded and read the
            // file again.
            currentTempate = string.Empty;
        }
    }
}
