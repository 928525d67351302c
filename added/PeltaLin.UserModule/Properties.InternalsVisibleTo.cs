using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PeltaLin.Tests")]
