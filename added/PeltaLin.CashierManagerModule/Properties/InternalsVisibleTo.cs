// The shared test project runs the module's device-binding notice rule (an internal class).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PeltaLin.Tests")]
