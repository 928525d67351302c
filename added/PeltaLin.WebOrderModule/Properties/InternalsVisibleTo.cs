using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PeltaLin.Tests")]
[assembly: InternalsVisibleTo("PeltaLin.WebOrderWriteOffModule")]
