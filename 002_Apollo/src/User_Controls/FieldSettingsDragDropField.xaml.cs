/*
 * Acts as both a drag source and a drop-position indicator for a field in a field-settings layout.
 * Moving the mouse with the left button pressed over one of its text blocks starts a drag, and the
 * drag data carries the DataContext and the control itself. While the drag runs, the control hides
 * itself and shows a cursor that matches the allowed effect. When a drag passes over another
 * instance, that instance records itself and the half under the pointer in the drag data and shows
 * the top or bottom rectangle. Mouse up and drag leave make the control visible again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Apollo.Model;
using Apollo.Windows.Main;
using Models;

namespace Apollo.User_Controls
{
    /// <summary>
    /// Interaction logic for FieldSettingsDragDropField.xaml
    /// </summary>
    public partial class FieldSettingsDragDropField : UserControl
    {
        public FieldSettingsDragDropField()
        {
            this.InitializeComponent();
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            this.Visibility = Visibility.Visible;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // A text block named FieldSettingIcons does not start a drag, and DoDragDrop
                // blocks until the drop or cancel has finished.
                if (e.OriginalSource is TextBlock field && field.Name != "FieldSettingIcons")
                {
                    DataObject dataObject = new DataObject();
                    dataObject.SetData("Context", this.DataContext);
                    dataObject.SetData("Object", this);
                    DragDrop.DoDragDrop(this, dataObject, DragDropEffects.Copy | DragDropEffects.Move);
                }
            }
        }

        protected override void OnGiveFeedback(GiveFeedbackEventArgs e)
        {
            base.OnGiveFeedback(e);
            if (e.Effects.HasFlag(DragDropEffects.Copy))
            {
                this.Visibility = Visibility.Collapsed;
                Mouse.SetCursor(Cursors.Cross);
            }
            else if (e.Effects.HasFlag(DragDropEffects.Move))
            {
                this.Visibility = Visibility.Collapsed;
                Mouse.SetCursor(Cursors.Pen);
            }
            else
            {
                this.Visibility = Visibility.Visible;
                Mouse.SetCursor(Cursors.No);
            }

            e.Handled = true;
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            var field = (FieldSettingsField)this.DataContext;
            if (field == null || BottomRectangle == null || TopRectangle == null || e.Data is null)
                return;

            // Fields in column 0 show no indicator and add nothing to the drag data.
            if (field.Column == 0)
            {
                this.BottomRectangle.Visibility = TopRectangle.Visibility = Visibility.Hidden;
                return;
            }

            e.Data.SetData("OverObject", field);

            // The pointer's Y is compared with half the height: at a height of 40, Y 25 marks
            // "Bottom" and Y 15 marks "Top". The data object keeps the last field and half that
            // were hovered.
            if (e.GetPosition(this).Y > (this.ActualHeight / 2))
            {
                e.Data.SetData("OverObjectPosition", "Bottom");
                this.BottomRectangle.Visibility = Visibility.Visible;
                this.TopRectangle.Visibility = Visibility.Hidden;
            }
            else
            {
                e.Data.SetData("OverObjectPosition", "Top");
                this.TopRectangle.Visibility = Visibility.Visible;
                this.BottomRectangle.Visibility = Visibility.Hidden;
            }
        }
        protected override void OnDragLeave(DragEventArgs e)
        {
            this.BottomRectangle.Visibility = Visibility.Hidden;
            this.TopRectangle.Visibility = Visibility.Hidden;
            base.OnDragLeave(e);
            this.Visibility = Visibility.Visible;
        }
    }
}
