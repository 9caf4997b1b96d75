/*
 * Value of one game variable for one mall game, kept as a string whatever the variable's type.
 */
namespace Models
{
    public class MallGameArgument
    {
        public int Id { get; set; }

        public int MallGameId { get; set; }

        public int GameVariableId { get; set; }

        public string Value { get; set; }
    }
}
