/*
 * Names six control kinds a content item can be shown with.
 */
namespace Apollo.Helpers
{
    public enum CustomModelContentItemType
    {
        Label,
        TextBox,
        ComboBox,
        DecimalBox,
        AutoSelectTextBox,
        ListBox

    }
}
