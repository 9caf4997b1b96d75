/*
 * Holds the chosen values for one filter element id, with its LogicGate.
 */
using System.Collections.Generic;

namespace Models
{
    public sealed class MemberFilterRowValue
    {
        public IList<string> Values { get; set; }
        public string ElementId { get; set; }
        public LogicGate LogicGate { get; set; }
    }
}
