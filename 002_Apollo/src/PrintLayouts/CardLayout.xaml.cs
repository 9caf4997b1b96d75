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
            // The 165, 40 and 18 defaults are those Login saves when no value is given.
            const string cardPrinterKey = @"QUANODOR.Apollo\DefaultCardPrinter";
            CardPanel.Margin = new Thickness(double.Parse(RegistryHelper.ReadValue(cardPrinterKey, "LeftMargin") ?? "40"),
                double.Parse(RegistryHelper.ReadValue(cardPrinterKey, "TopMargin") ?? "165"), 0, 0);
            FontSize = double.Parse(RegistryHelper.ReadValue(cardPrinterKey, "FontSize") ?? "18");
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
