using System.Resources;

namespace PeltaLin.CashierManagerModule.Properties
{
    /// <summary>
    /// The module's string resources: ModuleMain maps ResourceManager under its ModuleName so
    /// Localize calls for this module resolve against this assembly's strings.
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager("PeltaLin.CashierManagerModule.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceManager;
            }
        }
    }
}
