namespace Apollo
{
    /// <summary>
    /// Name raises no change notification, so bindings will not see later edits.
    /// </summary>
    public class Subject
    {
        public Subject(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }
}
