/*
 * Loads a native library by path and calls its exported functions at run time, either through a
 * generated method or through a delegate. LoadDll, or the constructor that takes a path, must run
 * first, since both call paths need the module handle; LoadFun turns a function name into an entry
 * address. UnLoadDll frees the handle, or the finalizer does if it was not called. Delegates
 * returned by the second Invoke point into the library, so they stop being usable once it is
 * freed.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace PosTouch.UniversalElectronicPay
{
    class DLLInvoke
    {
        //加载自身的DLL库
        [DllImport("Kernel32.dll")]
        private static extern IntPtr LoadLibrary(string lpFileName);
        //得到自身DLL中所需函数的入口地址
        [DllImport("Kernel32.dll")]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string lpFunName);
        //释放自身dll库
        [DllImport("kernel32.dll")]
        public static extern Boolean FreeLibrary(IntPtr hModule);

        #region 传递方式的枚举
        //定义一个枚举来描述参数的传递方式。
        public enum ModePass { ByValue = 1, ByRef };
        #endregion

        /// <summary>
        /// Handle returned by LoadLibrary. IntPtr.Zero means nothing is loaded, and every call
        /// checks for that before using it.
        /// </summary>
        IntPtr m_hModule = IntPtr.Zero;

        #region 构造函数

        /// <summary>
        /// 初始化 DLLInvoke 类的新实例.
        /// </summary>
        public DLLInvoke() { }

        /// <summary>
        /// 初始化 DLLInvoke 类的新实例，加载DLL库.
        /// </summary>
        /// <param name="lpFileName">DLL库的路径.</param>
        public DLLInvoke(string lpFileName)
        {
            LoadDll(lpFileName);
        }

        #endregion 构造函数

        #region 公有方法

        /// <summary>
        /// 加载DLL库.
        /// </summary>
        /// <param name="lpFileName">DLL库的路径.</param>
        public void LoadDll(string lpFileName)
        {
            //加载DLL，得到句柄
            m_hModule = LoadLibrary(lpFileName);
            // LoadLibrary returns zero when the file or one of its dependencies cannot be loaded;
            // the exception carries only the path. Calling LoadDll again replaces the handle held
            // here.
            if (m_hModule == IntPtr.Zero)
            {
                throw (new Exception("没有找到：" + lpFileName + "."));
            }
        }

        /// <summary>
        /// 从库中查询参数指定函数的入口地址.
        /// </summary>
        /// <param name="lpFunName">函数名</param>
        /// <returns>返回函数的入口地址</returns>
        private IntPtr LoadFun(string lpFunName)
        {
            if (m_hModule == IntPtr.Zero)
            {
                throw (new Exception("函数库模块的句柄为空，请确保已进行 LoadDll 操作!"));
            }

            //将DLL中相应的函数加载到内存中，获取所要执行的函数的地址
            IntPtr progAddress = GetProcAddress(m_hModule, lpFunName);
            // A zero address means the library has no export with exactly that name.
            if (progAddress == IntPtr.Zero)
            {
                throw (new Exception(@"没有找到：" + lpFunName + " 这个函数的入口点."));
            }

            return progAddress;
        }

        /// <summary>
        /// 卸载DLL库.
        /// </summary>
        public void UnLoadDll()
        {
            if (m_hModule != IntPtr.Zero)
            {
                FreeLibrary(m_hModule);
                // Resetting the handle keeps a second UnLoadDll call, or the finalizer after an
                // explicit unload, from freeing the library again.
                m_hModule = IntPtr.Zero;
            }
        }

        /// <summary>
        /// 调用动态库中的指定函数.
        /// </summary>
        /// <param name="funcName">要调用的函数名.</param>
        /// <param name="objArray_Parameter">参数数组.</param>
        /// <param name="typeArray_ParameterType">参数类型数组.</param>
        /// <param name="modePassArray_Parameter">参数传递方式数组.</param>
        /// <param name="type_Return">返回值类型.</param>
        /// <returns>返回返回值数组的第objArray_Parameter.Length个值.</returns>
        public object Invoke(
            string funcName,
            object[] objArray_Parameter,
            Type[] typeArray_ParameterType,
            ModePass[] modePassArray_Parameter,
            Type type_Return)
        {
            // Builds a static method whose body pushes each argument, pushes the entry address as
            // a constant and makes an unmanaged Cdecl calli with the given signature, then runs it
            // by reflection. The result is the boxed return value, or null for a void return. Each
            // call defines a new dynamic assembly and module.
            IntPtr progAddress = IntPtr.Zero;
            if (m_hModule == IntPtr.Zero)
            {
                throw (new Exception("函数库模块的句柄为空，请确保已进行 LoadDll 操作!"));
            }

            // Only the argument count is checked against the pass modes. typeArray_ParameterType
            // must also hold one type per argument, in order, or building or invoking the method
            // fails.
            if (objArray_Parameter.Length != modePassArray_Parameter.Length)
            {
                throw (new Exception("参数个数及其传递方式的个数不匹配."));
            }

            //获得该函数的地址
            progAddress = LoadFun(funcName);

            //创建程序集对象
            AssemblyName myAssemblyName = new AssemblyName();
            myAssemblyName.Name = "InvokeFun";

            //创建模块对象
            System.Reflection.Emit.ModuleBuilder myModuleBuilder =
                AppDomain.CurrentDomain.DefineDynamicAssembly(
                    myAssemblyName,
                    AssemblyBuilderAccess.Run).DefineDynamicModule("InvokeDll");
            //创建函数对象
            System.Reflection.Emit.ILGenerator myILGenerator =
                myModuleBuilder.DefineGlobalMethod(
                    "MyFun",
                    MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.Static,
                    type_Return,
                    typeArray_ParameterType).GetILGenerator();


            // ByValue pushes argument i itself. ByRef pushes the address of the generated method's
            // argument i, so the native function receives a pointer to it.
            for (int i = 0; i < objArray_Parameter.Length; i++)
            {
                switch (modePassArray_Parameter[i])
                {
                    case ModePass.ByValue:
                        myILGenerator.Emit(OpCodes.Ldarg, i);
                        break;
                    case ModePass.ByRef:
                        myILGenerator.Emit(OpCodes.Ldarga, i);
                        break;
                    default:
                        throw (new Exception("第 " + (i + 1) + " 个参数没有给定正确的传递方式."));
                }
            }

            //将地址转换为IntPtr
            if (IntPtr.Size == 4)
            {
                // The entry address is built into the IL as a constant of the process's pointer
                // width: 32-bit when IntPtr is 4 bytes, 64-bit when it is 8.
                myILGenerator.Emit(OpCodes.Ldc_I4, progAddress.ToInt32());
            }
            else if (IntPtr.Size == 8)
            {
                myILGenerator.Emit(OpCodes.Ldc_I8, progAddress.ToInt64());
            }
            else
            {
                throw new PlatformNotSupportedException();
            }

            // The calling convention is fixed at Cdecl, so only functions exported with that
            // convention can be called through this overload.
            myILGenerator.EmitCalli(OpCodes.Calli, System.Runtime.InteropServices.CallingConvention.Cdecl, type_Return, typeArray_ParameterType);
            myILGenerator.Emit(OpCodes.Ret);
            //创建全局函数
            myModuleBuilder.CreateGlobalFunctions();

            //动态调用刚创建的函数
            MethodInfo myMethodInfo = myModuleBuilder.GetMethod("MyFun");
            // The values in objArray_Parameter become the generated method's arguments, in order.
            return myMethodInfo.Invoke(null, objArray_Parameter);
        }

        /// <summary>
        /// 调用动态库中的指定函数.
        /// </summary>
        /// <param name="lpFunName">要调用的函数名.</param>
        /// <param name="type">函数指针，可以使用delegate.</param>
        /// <returns>返回指针.</returns>
        public Delegate Invoke(string lpFunName, Type type)
        {
            //返回DELEGATEA指针
            return Marshal.GetDelegateForFunctionPointer(LoadFun(lpFunName), type);
        }

        #endregion 公有方法

        #region 析构函数

        /// <summary>
        /// 当 DLLInvoke 类被GC回收时调用.
        /// </summary>
        ~DLLInvoke()
        {
            //卸载DLL库
            UnLoadDll();
        }

        #endregion 析构函数
    }
}
