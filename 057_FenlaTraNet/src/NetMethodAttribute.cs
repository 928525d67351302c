/*
 * Marks a method as remotely callable and, once bound to its MethodInfo, maps an incoming call's
 * arguments onto that method's parameters. SetMethod walks the parameter list once. Each
 * connection-typed parameter gets a source that yields the calling connection, and every other
 * parameter gets a source that reads the next slot of the wire argument array. Invoke then builds
 * the final argument array from those sources, or passes the wire arguments through unchanged when
 * there is no connection parameter.
 */
using System;
using System.Reflection;

namespace FenlaTra.Net
{
    [AttributeUsage(AttributeTargets.Method)]
    public class NetMethodAttribute : Attribute
    {
        /// <summary>
        /// Key in the service's method table; the parameterless constructor leaves it null and
        /// NetServiceBase then fills it with the method's own name.
        /// </summary>
        private string name;
        private bool ignoreSendResult;

        private MethodInfo minfo;

        /// <summary>
        /// 调用方法时是否需要注入连线参数
        /// </summary>
        private bool hasSpecialArguments;
        /// <summary>
        /// One source per declared parameter, in declaration order; only SetMethod builds it, so
        /// Invoke depends on SetMethod having run first.
        /// </summary>
        private IArgumentSource[] arguments;

        public NetMethodAttribute(string name)
            :base()
        {
            this.name = name;
        }

        public NetMethodAttribute()
            :base()
        {
        }

        public string Name
        {
            get { return this.name; }
            internal set { this.name = value; }
        }

        public bool IgnoreSendResult
        {
            get { return this.ignoreSendResult; }
            set { this.ignoreSendResult = value; }
        }

        internal void SetMethod(MethodInfo minfo)
        {
            this.minfo = minfo;
            ParameterInfo[] paras = this.minfo.GetParameters();
            int length = paras.Length;
            this.arguments = new IArgumentSource[length];
            int index = 0;
            // Example: for (NetServerConnection c, int a, string b), slot 0 gets a
            // ConnectionArgument and slots 1 and 2 read argus[0] and argus[1], because index
            // advances only on non-connection parameters.
            for (int i = 0; i < length; i++)
            {
                Type pt = paras[i].ParameterType;

                if (pt == typeof(NetServerConnection) || pt == typeof(NetConnection))
                {
                    // A NetConnection-typed parameter is also given the NetServerConnection passed
                    // to Invoke.
                    this.arguments[i] = new ConnectionArgument();
                    this.hasSpecialArguments = true;
                }
                else
                {
                    this.arguments[i] = new IndexArgument(index++);
                }
            }
        }

        internal object Invoke(NetServiceBase service, NetServerConnection conn, object[] argus)
        {
            object[] invokeArgus;
            if (this.hasSpecialArguments)
            {
                int count = this.arguments.Length;
                invokeArgus = new object[count];
                for (int i = 0; i < count; i++)
                {
                    invokeArgus[i] = this.arguments[i].GetValue(conn, argus);
                }
            }
            else
            {
                // Without connection parameters the wire array already lines up one-to-one with
                // the declared parameters.
                invokeArgus = argus;
            }

            return this.minfo.Invoke(service, invokeArgus);
        }

        private interface IArgumentSource
        {
            object GetValue(NetServerConnection conn, object[] argus);
        }

        private class IndexArgument : IArgumentSource
        {
            private int index;

            public IndexArgument(int index)
            {
                this.index = index;
            }

            public object GetValue(NetServerConnection conn, object[] argus)
            {
                return argus[this.index];
            }
        }

        private class ConnectionArgument : IArgumentSource
        {
            #region IArgumentSource 成员

            public object GetValue(NetServerConnection conn, object[] argus)
            {
                return conn;
            }

            #endregion
        }
    }
}
