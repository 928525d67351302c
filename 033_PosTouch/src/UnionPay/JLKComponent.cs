/*
 * Exposes one native entry point from a fixed path plus a once-per-process check that the file
 * exists; request and reply strings pass straight through unformatted.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;


namespace PosTouch.UnionPay
{
    [Serializable]
    internal class JLKComponent
    {
        private const string componentPath = @"C:\jlk\posinf.dll";

        private static bool? isExist;
        public static bool IsExist
        {
            get
            {
                if (!isExist.HasValue)
                {
                    isExist = File.Exists(componentPath);
                }
                return isExist.Value;
            }
        }

        /// <summary>
        /// res must be sized by the caller to hold the reply the native code writes.
        /// </summary>
        [DllImport("C:\\jlk\\posinf.dll", EntryPoint = "bankall", CharSet = CharSet.Ansi)]
        public static extern int bankall(string req, StringBuilder res);

    }
}
