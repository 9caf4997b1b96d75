namespace ApolloServiceProxy
{
    /// <summary>
    /// The MIME type of a file from its name, read from the MimeTypes package's table.
    /// </summary>
    internal static class MimeMapping
    {
        public static string GetMimeMapping(string fileName)
        {
            return MimeTypes.GetMimeType(fileName);
        }
    }
}
