/*
 * Code-behind for the survey details section, a Sheet that only loads its markup.
 */
using Apollo.NavigationBases;

namespace Apollo.Windows.Main.Screens.Survey.Sheets.Sections
{
    public partial class SurveyDetailsSection : Sheet
    {
        public SurveyDetailsSection()
        {
            InitializeComponent();
        }
    }
}
