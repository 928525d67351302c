/*
 * Exposes one shared event object, created on first access, whose arguments add integer width and
 * height to a window-owner base type.
 */
using PeltaLin.Persistence;
using System.Windows.Threading;
using PeltaLin.Domain.Services;

namespace PeltaLin.Domain.Events
{
    public class CommonProductModuleEvent : BaseEvent<CommonProductModuleArgs>
    {
        private static CommonProductModuleEvent current;
        public static CommonProductModuleEvent Current
        {
            get
            {
                // Current builds the instance on its first read and returns that same instance
                // afterward.
                if (current == null)
                {
                    current = new CommonProductModuleEvent();
                }
                return current;
            }
        }

    }

    public class CommonProductModuleArgs : PeltaLin.UIKit.Controls.BaseWindowOwner
    {
        public CommonProductModuleArgs() : base() { }
        /// <summary>
        /// Width and Height stay zero until a caller sets them.
        /// </summary>
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
