/*
 * Returns the localized string stored under Text in the resource group named by Category. If
 * ResX/<Category>.xml exists under the application base directory, it is read once into a
 * ResourceSet, which is registered as a singleton under Category and reused by later calls.
 * Otherwise a ResourceManager registered under Category is asked. When no string is found,
 * DefaultText is returned if it is non-empty, and Text itself otherwise.
 */
using System;
using System.Text;
using System.Windows.Markup;

using PeltaLin.Core;
using System.Resources;
using System.IO;

namespace PeltaLin.UIKit.MarkupExtensions
{
    [MarkupExtensionReturnType(typeof(string))]
    public class LocalizeExtension : MarkupExtension
    {
        public LocalizeExtension()
        {

        }

        public LocalizeExtension(string text)
        {
            this.Text = text;
        }

        /// <summary>
        /// Binds the positional markup argument to Text, so a key written directly after the
        /// extension name sets it.
        /// </summary>
        [ConstructorArgument("text")]
        public string Text { get; set; }
        public string DefaultText { get; set; }
        public string Category { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var resxFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ResX", Category + ".xml");
            if (File.Exists(resxFilePath))
            {
                var resxSet = InstanceFactory.Current.GetInstance<ResourceSet>(Category);
                // Only the first use of a Category reads the file. Later uses get the registered
                // singleton.
                if (resxSet == null)
                {
                    ResXResourceReader resXResourceReader = new ResXResourceReader(resxFilePath);
                    resxSet = new ResourceSet(resXResourceReader);
                    InstanceFactory.Current.MapSingleton<ResourceSet>(resxSet, Category);
                }
                // The cast means a non-string resource stored under this key throws
                // InvalidCastException instead of falling back.
                string s = (string)resxSet.GetObject(this.Text);
                if (s == null)
                {
                    if (string.IsNullOrEmpty(DefaultText))
                        return this.Text;
                    return DefaultText;
                }
                return s;
            }
            else
            {
                try
                {
                    var resourceManager = InstanceFactory.Current.GetInstance<ResourceManager>(Category);
                    // A missing ResourceManager is treated the same as a missing key.
                    string s = resourceManager != null ? resourceManager.GetString(this.Text) : null;
                    if (s == null)
                    {
                        if (!string.IsNullOrEmpty(DefaultText))
                            return DefaultText;
                        return this.Text;
                    }
                    return s;
                }
                catch (MissingManifestResourceException)
                {
                    // A manifest-resource failure falls back in the same way as a missing key.
                    if (string.IsNullOrEmpty(DefaultText))
                        return this.Text;
                    return DefaultText;
                }
            }
        }
    }
}
