/*
 * Sets the screen title to the translated "Content" string and opens a new content-page list sheet
 * as the screen's active sheet.
 */
using Apollo.NavigationBases;
using Apollo.Windows.Main.Screens.ContentPage.Sheets;
using LocalizationService;

namespace Apollo.Windows.Main.Screens.ContentPage
  {
    public class ContentPageScreen : Screen
      {
        public ContentPageScreen()
          {
            ScreenName = Globalization.Translate("Content");
            SetActiveSheet<ContentPageListSheet>(new ContentPageListSheet());
          }
      }
  }
