using System.Runtime.CompilerServices;

// 018 built the device framework together with the web print task creator (PrintModelTaskCreator,
// now in PeltaLin.Business), which sets the printers' protected internal port and name properties.
[assembly: InternalsVisibleTo("PeltaLin.Business")]

// The framework's Urovo RFID label SDK (UrovoPrintSDK) is built in PeltaLin.Domain, whose tag binding
// repository it uses; it renders barcodes with the framework's internal GDIImageRenderer.
[assembly: InternalsVisibleTo("PeltaLin.Domain")]
