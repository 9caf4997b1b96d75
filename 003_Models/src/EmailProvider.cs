namespace Models
{
    /// <summary>
    /// An email service provider; malls and email campaigns refer to it by Id.
    /// </summary>
    public class EmailProvider
    {
        public int Id { get; set; }
    }
}
