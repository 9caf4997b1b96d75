using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Apollo.Observables;

namespace Apollo.Windows.Main.Screens.Gifts.Sheets.Sections
{
    public class GiftStockMovementsSection : Apollo.NavigationBases.Sheet, IComponentConnector
    {
        internal System.Windows.Controls.ListView GridGiftStockMovements;
        private bool _contentLoaded;

        public GiftStockMovementsSection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [GeneratedCodeAttribute("PresentationBuildTasks", "5.0.14.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri(
                "/Apollo;V2.0.167;component/windows/main/screens/gifts/sheets/sections/giftstockmovementssection.xaml",
                System.UriKind.Relative);
            System.Windows.Application.LoadComponent((object) this, resourceLocater);
        }

        [GeneratedCodeAttribute("PresentationBuildTasks", "5.0.14.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler)
        {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }

        [GeneratedCodeAttribute("PresentationBuildTasks", "5.0.14.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            if (connectionId == 1)
            {
                this.GridGiftStockMovements = ((System.Windows.Controls.ListView) (target));
            }
            else
            {
                this._contentLoaded = true;
            }
        }
    }
}
