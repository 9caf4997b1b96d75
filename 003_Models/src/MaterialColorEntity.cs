/*
 * Holds an integer id, a name and a color string.
 */
namespace Models
{
    public class MaterialColorEntity
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Color { get; set; }
    }
}
