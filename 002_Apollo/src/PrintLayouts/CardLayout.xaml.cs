using Apollo.Helpers;
using Apollo.Observables;
using System.Windows;

namespace Apollo.PrintLayouts
{
    /// <summary>
    /// The member card as it is printed: name, surname and card number, placed by the card
    /// printer's margins and font size saved at login.
    /// </summary>
    public partial class CardLayout : Window
    {
        public CardLayout(CardLayoutObject card)
        {
            InitializeComponent();
            DataContext = card;
            CardPanel.Margin = new Thickness(double.Parse(RegistryHelper.CardPrinterLeftMargin),
                double.Parse(RegistryHelper.CardPrinterTopMargin), 0, 0);
            FontSize = double.Parse(RegistryHelper.CardPrinterFontSize);
        }
    }

    public class CardLayoutObject
    {
        public CardLayoutObject(ObservableMember member)
        {
            Member = member;
        }

        public ObservableMember Member { get; }
    }
}
