using System;
using System.Collections.Generic;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.UserModule.ViewModels
{
    /// <summary>
    /// The industry chooser (the module's view mode IndustryVersionSelector) that the cashier log-in
    /// page opens: the described industries, as the register page lists them, the till's own
    /// selected. The choice becomes the account's industry (IOwnerRepository.ModifyType, which sets
    /// PosClientContext.IndustryVersion, so the log-in page's industry button follows it).
    /// </summary>
    public class IndustryVersionSelectorViewModel : Bindable
    {
        private readonly Action close;

        public IndustryVersionSelectorViewModel(Action close)
        {
            this.close = close;
            IndustryVersions = EnumExtensions.GetDescriptions<IndustryVersion>();
            IndustryVersion = PosClientContext.IndustryVersion;
            SelectCommand = new ActionCommand(Select);
        }

        public IDictionary<IndustryVersion, string> IndustryVersions { get; private set; }

        public IndustryVersion IndustryVersion { get; set; }

        public ICommand SelectCommand { get; private set; }

        private void Select()
        {
            if (IndustryVersion != PosClientContext.IndustryVersion)
            {
                ObjectsContainer.GetObject<IOwnerRepository>().ModifyType(IndustryVersion);
            }
            close?.Invoke();
        }
    }
}
