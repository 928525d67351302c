/*
 * Declares the on-account bill detail event, with a lazily created shared instance returned by
 * Current, and an empty argument type that only inherits BaseWindowOwner.
 */
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 挂账账单详情事件
    /// </summary>
    public class CBSTransDetailsModuleEvent : BaseEvent<CBSTransDetailsModuleArgs>
    {
        private static CBSTransDetailsModuleEvent current;

        public static CBSTransDetailsModuleEvent Current
        {
            get
            {
                if (current == null)
                    current = new CBSTransDetailsModuleEvent();
                return current;
            }
        }
    }

    public class CBSTransDetailsModuleArgs : BaseWindowOwner
    {

    }
}
