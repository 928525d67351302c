using System.Runtime.CompilerServices;

// The stock taking module's view models use the till's internal discard inventory service (wt-backoffice4).
[assembly: InternalsVisibleTo("PeltaLin.StockTakingModule")]
