using System.Runtime.CompilerServices;

// The tests run the module's member request by number (ModuleMain.AnswerCustomerByNumber).
[assembly: InternalsVisibleTo("PeltaLin.Tests")]
