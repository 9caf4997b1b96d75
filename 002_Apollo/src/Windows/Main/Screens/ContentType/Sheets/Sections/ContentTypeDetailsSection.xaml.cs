using System.Windows.Controls;
using Apollo.Observables;
using Apollo.NavigationBases;


namespace Apollo.Windows.Main.Screens.ContentType.Sheets.Sections
  {
    public partial class ContentTypeDetailsSection : Sheet
      {
        /// <summary>
        /// Fields are bound OneWay to ContentType, so this sheet only displays the values.
        /// </summary>
        public ContentTypeDetailsSection()
          {
            // InitializeComponent builds the read-only fields defined in the markup.
            InitializeComponent();
          }
      }
  }
