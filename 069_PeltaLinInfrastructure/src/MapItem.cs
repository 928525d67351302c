/*
 * Holds a key together with a base type and a target type.
 */
using System;

namespace PeltaLin.Infrastructure
{
    public class MapItem
    {
        public string Key { get; set; }
        public Type BaseType { get; set; }
        public Type TargetType { get; set; }
    }
}
