// The tests run the module's print helper and product queries (internal) under the pages.
using System.Runtime.CompilerServices;
[assembly: InternalsVisibleTo("PeltaLin.Tests")]
