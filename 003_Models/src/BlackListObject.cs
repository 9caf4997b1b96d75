/*
 * Holds a list of blacklist entries, each carrying a single msisdn string and nothing else.
 */
using System.Collections.Generic;

namespace Models
{
    public class BlackListObject
    {

        public List<BlackList> BlackList { get; set; }
    }

    public class BlackList
    {
        public string msisdn { get; set; }

    }
}
