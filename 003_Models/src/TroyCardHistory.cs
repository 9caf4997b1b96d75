namespace Models
{
    /// <summary>
    /// One entry of a member's transit card history; the client reads no fields of it yet.
    /// </summary>
    public class TroyCardHistory
    {
    }
}
