/*
 * Pairs an action's type with the type of its data payload.
 */
using PeltaLin.HostExtension;
using PeltaLin.HostExtension.Communication;

using System;

namespace PeltaLin.HostExtension.Objects
{
    class ActionMap
    {
        public Type ActionType { get; set; }

        public Type ActionDataType { get; set; }
    }
}
