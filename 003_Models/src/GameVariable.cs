namespace Models
{
    /// <summary>
    /// A setting a game takes; Type holds a GameVariableType value and DefaultValue is text.
    /// </summary>
    public class GameVariable
    {
        public int Id { get; set; }

        public int GameId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public int Type { get; set; }

        public string DefaultValue { get; set; }
    }
}
