// The payment module's rules are tested through its internal members (tests/PeltaLin.Tests/Modules/Payment).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PeltaLin.Tests")]
