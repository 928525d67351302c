using PeltaLin.Domain.Objects;
using System;

namespace PosTouch.P
{
    class TextTemp : BaseTemp
    {
        /// <summary>
        /// Per instance, so each TextTemp keeps its own text: constructing a TextTemp with a value or
        /// clearing an instance changes only what that instance returns.
        /// </summary>
        string context = "";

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
            // is written back to this instance's field.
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
