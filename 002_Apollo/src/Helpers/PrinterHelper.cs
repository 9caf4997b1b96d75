using System.Linq;
using System.Printing;
using System.Windows.Controls;
using System.Windows.Media;

namespace Apollo.Helpers
{
    /// <summary>
    /// Prints a visual on the printer with the given name, or on the default printer when no
    /// installed printer has that name.
    /// </summary>
    public static class PrinterHelper
    {
        public static void SendPrinter(Visual visual, string printerName, PageOrientation orientation)
        {
            var printServer = new LocalPrintServer();
            var queue = printServer.GetPrintQueues(new[] { EnumeratedPrintQueueTypes.Local, EnumeratedPrintQueueTypes.Connections }).FirstOrDefault(q => q.FullName == printerName)
                        ?? LocalPrintServer.GetDefaultPrintQueue();

            var printDialog = new PrintDialog { PrintQueue = queue };
            printDialog.PrintTicket.PageOrientation = orientation;
            printDialog.PrintVisual(visual, printerName);
        }
    }
}
