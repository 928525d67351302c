// The tests start the host the way its service does (HostService.StartServer).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PeltaLin.Tests")]
