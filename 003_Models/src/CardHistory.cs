/*
 * One history entry for a card number: the mall, linked mobile phone, a free-text description and
 * who created it.
 */
using System;

namespace Models
{
    public class CardHistory
    {
        public string CardNumber { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string Description { get; set; }
        public string MallCode { get; set; }
        public string MobilePhone { get; set; }
    }
}
