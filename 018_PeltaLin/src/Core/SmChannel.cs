/*
 * Handler raised with SmChannelClosedArgs when a channel closes.
 */
using System.IO.Pipes;
using System.Security.Principal;
using PeltaLin.Core.Json;
using PeltaLin.Core.SmHelpers;

namespace PeltaLin.Core
{
    public delegate void SmChannelClosedHandler(object sender, SmChannelClosedArgs args);
}
