/*
 * Screen for content types; it takes its translated name and opens with the content type list
 * sheet active.
 */
using Apollo.Windows.Main.Screens.ContentType.Sheets;

namespace Apollo.Windows.Main.Screens.ContentType
{
    public class ContentTypeScreen: Apollo.NavigationBases.Screen
    {
        public ContentTypeScreen()
        {
            ScreenName = LocalizationService.Globalization.Translate("ContentType");
            SetActiveSheet(new ContentTypeListSheet());
        }
    }
}
