using System.Runtime.CompilerServices;

// The PosTouch program was one assembly: its screens (PosTouch exe) use the internal services and
// models that now build here.
[assembly: InternalsVisibleTo("PosTouch")]
[assembly: InternalsVisibleTo("PeltaLin.Tests")]
