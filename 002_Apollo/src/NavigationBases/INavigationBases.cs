using System.Threading.Tasks;
using System.Windows.Controls;

namespace Apollo.NavigationBases
{
    //List and Details
    interface IListableModel
    {
        void OpenSelectedItemInNewTab();
    }

    //Parent
    interface IParentSheet
    {
        /// <summary>
        /// Returns true when there are unsaved changes, before navigating to the item given or
        /// away.
        /// </summary>
        bool CheckIsChangeData(TreeViewItem treeViewItem = null);
        void SetNavigation(TreeViewItem treeViewItem);
        TreeViewItem ActiveTreeViewItem { get; set; }
        /// <summary>
        /// Turns navigation links on or off as a group, for example during a save.
        /// </summary>
        void ChangeNavigationLinksActiveness(bool isActive);
    }

    //UI, DataContext parent Data Model
    interface ISavable
    {
        string IconText { get; set; }
        void OnSaveClick();
    }

    /// <summary>
    /// AddUpdateAndDelete with DataContext.
    /// </summary>
    //Data Model, DataContext for UI
    interface ISavableModel<T>
    {
        /// <summary>
        /// Returns the saved entity, so a caller can read the new id.
        /// </summary>
        Task<T> OnSave();  //Retrieve ID after save.
        /// <summary>
        /// True means the update succeeded.
        /// </summary>
        Task<bool> OnUpdate();
    }
}
