/*
 * One FAQ entry: id, application, page, url and culture strings, plus an integer DisplayOrder.
 */
namespace Models
{
    public class Faq
    {
        public int Id { get; set; }

        public string Application { get; set; }

        public string Page { get; set; }

        public string Url { get; set; }

        public string Culture { get; set; }

        public int DisplayOrder { get; set; }
    }
}
