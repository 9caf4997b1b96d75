/*
 * Stores one named, titled image of a shop that points to a visual through its integer VisualId,
 * with creation and optional update audit fields.
 */
using System;

namespace Models
{
    public class ShopImage
    {
        public int Id { get; set; }

        public string MallCode { get; set; }

        public string ShopBoardName { get; set; }

        public string Name { get; set; }

        public int VisualId { get; set; }

        public string Title { get; set; }

        public String CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public string UpdatedBy { get; set; }

        public DateTime? UpdatedDateTime { get; set; }
    }
}
