/*
 * COM interop declaration of the Windows Firewall policy interface that exposes only its Rules
 * collection; dispatch id 7 and the GUID must match the system type library for calls to bind.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using NetFwTypeLib;

namespace NetFwTypeLib
{
    [ComImport, TypeIdentifier, Guid("98325047-C671-4174-8D81-DEFCD3F03186")]
    public interface INetFwPolicy2
    {
        #region INetFwPolicy2 Members

        [DispId(7)]
        INetFwRules Rules
        {
            [DispId(7)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        #endregion
    }
}
