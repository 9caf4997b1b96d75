/*
 * Pairs a visual id with a title; both are fixed at construction.
 */
namespace Models
{
    public class ObjectImageDto
    {
        public ObjectImageDto(int visualId, string title)
        {
            VisualId = visualId;
            Title = title;
        }
        public int VisualId { get; }
        public string Title { get; }
    }
}
