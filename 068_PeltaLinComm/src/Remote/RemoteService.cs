/*
 * Maps named remote methods on a service object to reflection calls. On first use, RemoteService
 * collects its public instance methods marked with RemoteMethodAttribute and keys them
 * case-insensitively by the attribute's Name. InvokeMethod looks up the name and lets the
 * attribute decode the JSON argument array and invoke the method. Parameters of type SmClient
 * receive the calling connection instead of a value read from JSON.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using PeltaLin.Comm.Serialize;
using System.IO;

namespace PeltaLin.Comm.Remote {
    /// <summary>
    /// 远程服务
    /// </summary>
    public abstract class RemoteService {
        private bool isInited;
        private string serviceName;
        private Dictionary<string, RemoteMethodAttribute> dicMethods;
        private object serviceLock = new object();

        public RemoteService(string serviceName) {
            // Empty names are rejected with ArgumentNullException, just like null ones.
            if (string.IsNullOrEmpty(serviceName)) {
                throw new ArgumentNullException("serviceName");
            }

            this.serviceName = serviceName;
        }

        public string ServiceName {
            get {
                return this.serviceName;
            }
        }

        public string Name {
            get;
            set;
        }

        /// <summary>
        /// Override to supply a different method list. The default scans public instance methods,
        /// asks for inherited attributes too, and pairs each RemoteMethodAttribute with its method.
        /// </summary>
        protected virtual void OnInitializeMethods(List<Tuple<RemoteMethodAttribute, MethodInfo>> methodList) {
            MethodInfo[] minfos = GetType().GetMethods(BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.Instance);
            foreach (MethodInfo minfo in minfos) {
                object[] attributes = minfo.GetCustomAttributes(typeof(RemoteMethodAttribute), true);
                if (attributes != null) {
                    foreach (RemoteMethodAttribute attribute in attributes) {
                        methodList.Add(new Tuple<RemoteMethodAttribute, MethodInfo>(attribute, minfo));
                    }
                }
            }
        }

        /// <summary>
        /// Double-checked under serviceLock so the method table is built once; isInited is set only
        /// after dicMethods is complete.
        /// </summary>
        internal void CheckInit() {
            if (!this.isInited) {
                lock (this.serviceLock) {
                    if (!this.isInited) {
                        Type type = GetType();
                        if (string.IsNullOrEmpty(this.Name)) {
                            this.Name = type.Name;
                        }

                        this.dicMethods = new Dictionary<string, RemoteMethodAttribute>(StringComparer.OrdinalIgnoreCase);

                        List<Tuple<RemoteMethodAttribute, MethodInfo>> methodList = new List<Tuple<RemoteMethodAttribute, MethodInfo>>();
                        OnInitializeMethods(methodList);

                        foreach (Tuple<RemoteMethodAttribute, MethodInfo> t in methodList) {
                            t.Item1.Init(this, t.Item2);
                            // A later entry whose name matches an earlier one, ignoring case,
                            // replaces it.
                            this.dicMethods[t.Item1.Name] = t.Item1;
                        }

                        this.isInited = true;
                    }
                }
            }
        }

        internal object InvokeMethod(SmClient client, string methodName, Stream srcStream) {
            CheckInit();

            RemoteMethodAttribute methodAttribute;
            // Names match without regard to case, e.g. "add" finds a method registered as "Add".
            if (this.dicMethods.TryGetValue(methodName, out methodAttribute)) {
                return methodAttribute.Invoke(client, srcStream);
            }

            throw new ArgumentOutOfRangeException("methodName", string.Format("服务“{0}”的方法“{1}”不存在！", this.ServiceName, methodName));
        }
    }

    /// <summary>
    /// 远程服务方法
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RemoteMethodAttribute : Attribute {
        private object owner;

        private MethodInfo minfo;
        private MethodInfoArgumentCreator argumentCreator;

        public string Name { get; set; }

        public object Owner {
            get {
                return this.owner;
            }
            set {
                this.owner = value;
            }
        }

        /// <summary>
        /// Name defaults to the method name. Owner defaults to the service unless it was set
        /// beforehand, in which case the method runs on that object.
        /// </summary>
        internal void Init(RemoteService owner, MethodInfo minfo) {
            if (string.IsNullOrEmpty(this.Name)) {
                this.Name = minfo.Name;
            }
            if (this.owner == null) {
                this.owner = owner;
            }
            this.minfo = minfo;
            this.argumentCreator = new MethodInfoArgumentCreator(minfo);
        }

        public object Invoke(SmClient client, Stream srcStream) {
            object[] args = this.argumentCreator.DeserializeArguments(srcStream, client);
            return this.minfo.Invoke(this.owner, args);
        }

        private class MethodInfoArgumentCreator : IJsonObjectCreator {
            private const int CT_SmClient = -1;

            private Type[] jsonTypes;
            private int[] typeIndices;

            /// <summary>
            /// Example: for M(string a, SmClient c, int b), typeIndices is [0, -1, 1] and jsonTypes
            /// is [string, int], so the request must carry a two-element JSON array.
            /// </summary>
            public MethodInfoArgumentCreator(MethodInfo minfo) {
                ParameterInfo[] pinfos = minfo.GetParameters();
                int count = pinfos.Length;
                typeIndices = new int[count];

                List<Type> jsonTypeList = new List<Type>();
                for (int i = 0; i < count; i++) {
                    Type pType = pinfos[i].ParameterType;
                    int index = jsonTypeList.Count;
                    if (pType == typeof(SmClient)) {
                        index = CT_SmClient;
                    }
                    else {
                        jsonTypeList.Add(pType);
                    }
                    typeIndices[i] = index;
                }
                jsonTypes = jsonTypeList.ToArray();
            }

            public object[] DeserializeArguments(Stream srcStream, SmClient client) {
                JsonArray jvalues = null;
                // When every parameter is an SmClient, or there are none, the argument block is
                // not read.
                if (jsonTypes.Length > 0) {
                    JsonSerializeOptions options = new JsonSerializeOptions();
                    options.ObjectCreator = this;
                    jvalues = (JsonArray)JsonSerializer.Deserialize(srcStream, options);
                    // The element count must equal the number of non-SmClient parameters.
                    if (jvalues.Count != jsonTypes.Length) {
                        throw new ArgumentOutOfRangeException("参数异常");
                    }
                }

                object[] args = new object[typeIndices.Length];
                for(int i = 0; i < typeIndices.Length; i++) {
                    int valueIndex = typeIndices[i];
                    object value = null;
                    if (valueIndex < 0) {
                        if (valueIndex == CT_SmClient) {
                            value = client;
                        }
                    }
                    else {
                        value = jvalues[valueIndex];
                    }
                    args[i] = value;
                }

                return args;
            }

            #region IJsonObjectCreator 成员

            IJsonArray IJsonObjectCreator.CreateArray(Type arrayType) {
                return new JsonArray();
            }

            object IJsonObjectCreator.CreateObject(Type objectType) {
                return null;
            }

            /// <summary>
            /// Tells the deserializer to convert element i of the array to the i-th JSON-bound
            /// parameter type; indices outside that range keep the type passed in.
            /// </summary>
            void IJsonObjectCreator.GetElementCreator(int index, ref IJsonObjectCreator elemCreator, ref Type elemType) {
                if (index >= 0 && index < jsonTypes.Length) {
                    elemType = jsonTypes[index];
                }
            }

            void IJsonObjectCreator.GetPropertyCreator(string propName, ref IJsonObjectCreator propCreator, ref Type propType) {
            }

            #endregion
        }
    }
}
