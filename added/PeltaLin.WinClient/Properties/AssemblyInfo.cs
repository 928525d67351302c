using System.Runtime.CompilerServices;

// The store API client is internal; PeltaLin.HostExtension calls it (ProductServices, and
// HostExtensionPathConsts derives from PathConsts), and the tests run it.
[assembly: InternalsVisibleTo("PeltaLin.HostExtension")]
[assembly: InternalsVisibleTo("PeltaLin.Tests")]
