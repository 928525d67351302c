using System.Runtime.CompilerServices;

// The tests run the start's steps and the screens' view models, which are internal.
[assembly: InternalsVisibleTo("PeltaLin.Tests")]
