/*
 * COM interop declaration of a single Windows Firewall rule, declaring only protocol, name,
 * application path, direction, interface types, enabled state, action and description.
 * TypeIdentifier marks it as an embedded interop type, so it is treated as the same type as any
 * interface with this GUID. Each property's DispId, repeated on its accessors, must match the
 * system type library, because late-bound COM calls are resolved by dispatch id and not by member
 * order. String properties are marshalled as BSTR in both directions.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using NetFwTypeLib;

namespace NetFwTypeLib
{
    [ComImport, Guid("AF230D27-BABA-4E42-ACED-F524F22CFCE2"), TypeIdentifier]
    public interface INetFwRule
    {
        /// <summary>
        /// Protocol is a plain int holding an IANA protocol number, for example 6 for TCP and 17
        /// for UDP.
        /// </summary>
        [DispId(5)]
        int Protocol { 
            [DispId(5)]
            [MethodImpl(MethodImplOptions.InternalCall)] 
            get;
            [DispId(5)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In] 
            set;
        }
        
        [DispId(1)]
        string Name { 
            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)] 
            get;
            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set; 
        }

        [DispId(3)]
        string ApplicationName { 
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)] 
            get;
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// Direction takes NET_FW_RULE_DIRECTION_, where inbound is 1 and outbound is 2.
        /// </summary>
        [DispId(11)]
        NET_FW_RULE_DIRECTION_ Direction { 
            [DispId(11)]
            [MethodImpl(MethodImplOptions.InternalCall)] 
            get;
            [DispId(11)]
            [MethodImpl(MethodImplOptions.InternalCall)] 
            [param: In]
            set;
        }

        [DispId(13)]
        string InterfaceTypes {
            [DispId(13)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)] 
            get;
            [DispId(13)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        [DispId(14)]
        bool Enabled { 
            [DispId(14)]
            [MethodImpl(MethodImplOptions.InternalCall)] 
            get;
            [DispId(14)]
            [MethodImpl(MethodImplOptions.InternalCall)] 
            [param: In]
            set;
        }
        
        /// <summary>
        /// Action takes NET_FW_ACTION_, where 0 blocks matching traffic and 1 allows it.
        /// </summary>
        [DispId(18)]
        NET_FW_ACTION_ Action { 
            [DispId(18)]
            [MethodImpl(MethodImplOptions.InternalCall)] 
            get;
            [DispId(18)]
            [MethodImpl(MethodImplOptions.InternalCall)] 
            [param: In]
            set;
        }
        
        [DispId(2)]
        string Description { 
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)] 
            get;
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }
}
