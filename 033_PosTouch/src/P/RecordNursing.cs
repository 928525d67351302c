/*
 * Label template whose printed text is exactly what the caller puts into PrintContent; both
 * context methods return it unchanged, and ClearTemplate resets it to an empty string. The default
 * template is a single line break.
 */
using System.Text;

namespace PosTouch.P
{
    class RecordNursing : LabelBaseTemp
    {
        /// <summary>
        /// 打印内容
        /// </summary>
        public string PrintContent
        {
            get;
            set;
        }

        protected override string getDefaultTemplate()
		{
            StringBuilder defaultT = new StringBuilder();
			defaultT.AppendLine();
			return defaultT.ToString();
		}

        internal override bool ClearTemplate()
        {
            this.PrintContent = "";
            return true;
        }

        internal override string GetDriveContext()
        {
            return this.PrintContent;
        }

        internal override string GetCurrentContext()
        {
            return this.PrintContent;
        }
    }
}
