/*
 * Moves a FieldSettingsField dragged onto this sheet between the unused, left-column and
 * right-column lists of the MallSettingsModel's FieldSettingsModel. The drop handler removes the
 * field from the list for its old Column and sets Column from the drop target's Tag. It then uses
 * FindCollection to get the new list and places the field beside the hovered field or at the end.
 * Both switches map Column 0, 1 and 2 to the unused, left and right lists, so they must stay in
 * step.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Apollo;
using Apollo.Model;
using Apollo.NavigationBases;
using Apollo.User_Controls;

namespace Apollo.Windows.Main.Screens.MallSettings.Sheets.Sections {
/// <summary>
/// Interaction logic for FieldSettingsSection.xaml
/// </summary>
public partial class FieldSettingsSection : Sheet {
    public FieldSettingsSection() => InitializeComponent();
    private void UIElement_OnDragOver(object sender, DragEventArgs e) {}

    private void UIElement_OnDrop(object sender, DragEventArgs e) {
        var context = DataContext as MallSettingsModel;
        if (context == null) return;
        var settings = context.FieldSettingsModel;
        if (!e.Handled) {
            var data = (FieldSettingsField) e.Data.GetData("Context");
            var column = data.Column;
            switch (column) {
            case 0:
                settings.UnusedFields.Remove(data);
                break;
            case 1:
                settings.LeftColumnFields.Remove(data);
                break;
            case 2:
                settings.RightColumnFields.Remove(data);
                break;
            default: break;
            }

            var tag = ((Control) sender).Tag as string ?? "";
            // The target's Tag must hold its column number as text, such as "2" for the right
            // column.
            data.Column = int.Parse(tag);
            var collection = FindCollection(data, settings);
            if (collection != null) {
                var overObject = e.Data.GetData("OverObject") as FieldSettingsField;
                // The field is appended when nothing was hovered, the target is the unused list,
                // or the hovered field is not in this list. Otherwise, with the hovered field at
                // index 3, "Top" inserts at 3 and anything else inserts at 4.
                if (overObject == null || data.Column == 0 || collection.IndexOf(overObject) < 0) collection.Add(data);
                else if (e.Data.GetData("OverObjectPosition") as string == "Top") collection.Insert(collection.IndexOf(overObject), data);
                else collection.Insert(collection.IndexOf(overObject) + 1, data);
            }

            (sender as Card).FindVisualChildren<FieldSettingsDragDropField>().ToList().ForEach(f => {
                // Hides the drop markers on every drag field inside the target card.
                f.TopRectangle.Visibility = Visibility.Hidden;
                f.BottomRectangle.Visibility = Visibility.Hidden;
            });
            e.Effects = DragDropEffects.Move;
        }
    }

    /// <summary>
    /// Returns null for a Column outside 0 to 2, so the drop handler then places the field in no
    /// list.
    /// </summary>
    private static ObservableCollection<FieldSettingsField> FindCollection(FieldSettingsField element, FieldSettingsModel model) {
        ObservableCollection<FieldSettingsField> rootCollection = null;
        switch (element.Column) {
        case 0:
            rootCollection = model.UnusedFields;
            break;
        case 1:
            rootCollection = model.LeftColumnFields;
            break;
        case 2:
            rootCollection = model.RightColumnFields;
            break;
        }

        return rootCollection;
    }
}
}
