using System.Runtime.CompilerServices;

// The tests drive the host's actions and data services directly.
[assembly: InternalsVisibleTo("PeltaLin.Tests")]
