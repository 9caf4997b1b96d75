using Apollo.Observables;
using System.Windows;

namespace Apollo.PrintLayouts
{
    /// <summary>
    /// The member card as it is printed: name, surname and card number.
    /// </summary>
    public partial class CardLayout : Window
    {
        public CardLayout(CardLayoutObject card)
        {
            InitializeComponent();
            DataContext = card;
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
