/*
 * Shop screen whose title and first sheet depend on the transaction type; it always opens with a
 * shop list sheet for that type.
 */
using Apollo.NavigationBases;
using Apollo.Windows.Main.Screens.Shops.Sheets;
using LocalizationService;
using Models;

namespace Apollo.Windows.Main.Screens.Shops
{
    internal class ShopScreen : Screen
    {
        /// <summary>
        /// Chains to the typed constructor, which leaves ScreenName unset for Normal, so this body
        /// supplies the generic title.
        /// </summary>
        public ShopScreen() : this(TransactionType.Normal)
        {
            ScreenName = Globalization.Translate("Shop");
        }

        public ShopScreen(TransactionType transactionType)
        {
            // Other types use their translated enum name as the title; a direct call with Normal
            // leaves ScreenName unset.
            if (transactionType != TransactionType.Normal)
            {
                ScreenName = Globalization.Translate(transactionType.ToString());
            }

            SetActiveSheet(new ShopListSheet(new ShopListModel(transactionType)));
        }
    }
}
