/*
 * Carries a single selected colour as an int value.
 */
namespace Models
{
    public class ColorSelection
    {
        public int SelectedColor { get; set; }
    }
}
