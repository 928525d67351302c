/*
 * Holds one process-wide logger in a static property that any code may set or read.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using PeltaLin.Infrastructure.Data.Log;


namespace PeltaLin.POSExternalDeviceServiceFramework
{
    public class Global
    {
        public static ILogger Logger { get; set; }
    }
}
