/*
 * Holds a named group of member filter row values together with a LogicGate setting.
 */
using System.Collections.Generic;

namespace Models
{
    public class Group
    {
        public string Name { get; set; }
        public LogicGate LogicGate { get; set; }
        public IList<MemberFilterRowValue> RowValues { get; set; }
    }
}
