// The shared test project reads this module's internal print readers and templates.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PeltaLin.Tests")]
