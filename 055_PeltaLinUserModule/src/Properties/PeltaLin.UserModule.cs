/*
 * Holds the assembly's strongly typed resource accessor and the enumeration of view modes for the
 * account login flow. The accessor builds its resource manager on first use, and callers can set
 * its culture. The view modes are numbered explicitly from 0 to 8, so each one keeps a fixed
 * integer value.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Threading;

#pragma warning disable
namespace PeltaLin.UserModule.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        /// <summary>
        /// Null until ResourceManager is first read; after that, every later read returns the same
        /// instance.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Culture override for resource lookups. It stays null unless a caller assigns Culture,
        /// and only the Culture accessors in this class touch it.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Two concurrent first reads may each build a manager. Either result is
                // equivalent, because both use the same base name and assembly, and the last one
                // stored is kept.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name has to match the embedded resource's root name. If it does
                    // not, later lookups throw MissingManifestResourceException instead of
                    // returning strings.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PeltaLin.UserModule.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
    }
}

namespace PeltaLin.UserModule
{
    // Summary:
    //     视图模型枚举。
    public enum AccountLoginViewMode
    {
        // Summary:
        //     账户登录视图模式。
        AccountLogin = 0,
        //
        // Summary:
        //     收银员账户登录视图模式。
        CashierAccountLogin = 1,
        //
        // Summary:
        //     收银员账户（快捷登录）登录视图模式。
        CashierAccountPhoneLogin = 2,
        //
        // Summary:
        //     数据下载视图模式。
        DataDownload = 3,
        //
        // Summary:
        //     经营行业版本选择视图模式。
        IndustryVersionSelector = 4,
        //
        // Summary:
        //     试用经营行业版本视图模式。
        TrialIndustryVersion = 5,
        //
        // Summary:
        //     试用经营行业版本说明视图模式。
        TrialIndustryVersionReadme = 6,
        //
        // Summary:
        //     账户注册视图模式。
        AccountRegister = 7,
        //
        // Summary:
        //     主站点视图模式。
        MainSiteWebView = 8,
    }
}
