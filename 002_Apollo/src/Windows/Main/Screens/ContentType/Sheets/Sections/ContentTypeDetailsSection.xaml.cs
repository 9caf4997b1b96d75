using System.Windows.Controls;
using Apollo.Observables;
using Apollo.NavigationBases;


namespace Apollo.Windows.Main.Screens.ContentType.Sheets.Sections
  {
    public partial class ContentTypeDetailsSection : Sheet
      {
        /// <summary>
        /// Name, Description and tags are edited here; Id and the created fields are shown read-only.
        /// </summary>
        public ContentTypeDetailsSection()
          {
            // InitializeComponent builds the fields defined in the markup.
            InitializeComponent();
          }
      }
  }
