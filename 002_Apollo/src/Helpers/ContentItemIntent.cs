namespace Apollo.Helpers
{
    /// <summary>
    /// What a modal content item is for; Readonly items only show their value.
    /// </summary>
    public enum ContentItemIntent
    {
        Readonly
    }
}
