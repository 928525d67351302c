/*
 * Static holder, so all code in the process shares one settable path value.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public static class UITestGlobal
    {
        /// <summary>
        /// Ai测试图片地址
        /// </summary>
        public static String AIImagePath { get; set; }
    }
}
