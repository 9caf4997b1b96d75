/*
 * Sets the pending-receipt screen's title from the localized "PendingReceipt" text and opens the
 * receipt list sheet as its first active sheet.
 */
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.Windows.Main.Screens.PendingReceipt.Sheets;
using ApolloServiceProxy;
using Models;
using System.Timers;
using System.Windows;

namespace Apollo.Windows.Main.Screens.PendingReceipt
{
    public class PendingReceiptScreen : Screen
    {
        public PendingReceiptScreen()
        {
            ScreenName = LocalizationService.Globalization.Translate("PendingReceipt");
            this.SetActiveSheet(new PendingReceiptListSheet());
        }
    }
}
