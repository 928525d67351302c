/*
 * Sets up the assembly's generic theme dictionary together with the generated resource and
 * settings accessors. The Generic constructor first registers a delegate with
 * PeltaLin.Core.InstanceFactory.Current that yields Resources.ResourceManager. It then loads the
 * theme XAML and finally appends ObsoleteKey.xaml. Resources creates its ResourceManager on the
 * first read and caches it, while Settings exposes one synchronized default instance.
 */
namespace PeltaLin.Skin.Common.Themes
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    
    
    public partial class Generic : ResourceDictionary
    {
        public Generic()
        {
            // The mapping is registered before InitializeComponent, so it already exists when the
            // theme XAML loads. The lambda reads Resources.ResourceManager on every invocation
            // instead of capturing an instance.
            PeltaLin.Core.InstanceFactory.Current.MapDelegate<System.Resources.ResourceManager>(() => PeltaLin.Skin.Common.Properties.Resources.ResourceManager, "PeltaLin.Skin.Common", false);
            InitializeComponent();
            // This is added after InitializeComponent, so it follows any merged dictionaries the
            // XAML declares and wins over them on duplicate keys.
            MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/PeltaLin.Skin.Common;component/ObsoleteKey.xaml") });
        }
    }
}

namespace PeltaLin.Skin.Common.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        /// <summary>
        /// Holds the cached ResourceManager, which stays null until ResourceManager is first read.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Holds the culture override, which stays null unless it is assigned through Culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // On first access this builds a manager over this assembly's embedded
                // Properties.Resources table; later reads return the cached one.
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PeltaLin.Skin.Common.Properties.Resources", typeof(Resources).Assembly);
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

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0" +
        ".0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// The instance is created with the type and wrapped by
        /// ApplicationSettingsBase.Synchronized; Default returns this same wrapper.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
    }
}
