using System.Runtime.CompilerServices;

// 018 built the device framework together with the web print task creator (PrintModelTaskCreator,
// now in PeltaLin.Business), which sets the printers' protected internal port and name properties.
[assembly: InternalsVisibleTo("PeltaLin.Business")]
