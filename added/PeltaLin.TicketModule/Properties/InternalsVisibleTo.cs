// The shared test project reads this module's internal refund contexts.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PeltaLin.Tests")]
