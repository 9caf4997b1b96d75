namespace Models
{
    /// <summary>
    /// A game that malls can set up as a mall game.
    /// </summary>
    public class Game
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
