using PeltaLin.Domain.Objects;
using System;

namespace PosTouch.P
{
    class TextTemp : BaseTemp
    {
        /// <summary>
        /// Static, so every instance shares one text: constructing a TextTemp with a value or
        /// clearing any instance changes what all of them return.
        /// </summary>
        static string context = "";

        public TextTemp()
        {
        }

        public TextTemp(string value)
        {
            context = value;
        }

        internal override bool ClearTemplate()
        {
            context = "";
            return false;
        }

        internal override string GetDriveContext()
        {
            // In this edition one term is swapped for another on every read, and the swapped text
            // is written back to the shared field.
            if (PosClientContext.ApplicationEdition == "PC_POS_Special_fenmerix")
            {
                context = context.Replace("预付卡", "集团卡");
            }
            return context;
        }
        internal override string GetCurrentContext()
        {
            if (PosClientContext.ApplicationEdition == "PC_POS_Special_fenmerix")
            {
                context = context.Replace("预付卡", "集团卡");
            }
            return context;
        }
    }
}
