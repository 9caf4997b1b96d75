/*
 * Holds the sector rows shown by the list sheet and the currently selected row, and opens the
 * selected sector's detail sheet on the active screen.
 */
using System.Collections.Generic;
using Apollo.NavigationBases;
using Apollo.Observables;

namespace Apollo.Windows.Main.Screens.Sector.Sheets
{
    public class SectorListModel : Models.Observable, IListableModel
    {
        private List<ObservableSector> _sectorListResults;

        public ObservableSector SelectedSector { get; set; }

        public List<ObservableSector> SectorListResults
        {
            get => _sectorListResults;
            set
            {
                _sectorListResults = value;
                OnPropertyChanged();
            }
        }

        public void OpenSelectedItemInNewTab()
        {
            if (SelectedSector == null)
                return;

            // An already open sheet with the id generated for this sector is reused, and a new
            // detail sheet is built only when none is found.
            var sheet = NavigationManager.GetSheet(SectorSheet.GenerateSheetId(SelectedSector)) ??
                        new SectorSheet(SelectedSector);
            NavigationManager.GetActiveScreen().SetActiveSheet(sheet);
        }
    }
}
