/*
 * Defines one filter element: its id, section, value type, how its option list is filled, the
 * options themselves and the id of an element it depends on.
 */
using System;
using System.Collections.Generic;

namespace Models
{
    public class MemberFilterRow
    {
        public IList<MemberFilterCollectionElement> CollectionOptions { get; set; }
        public MemberFilterCollectionFillTypes CollectionFillType { get; set; }
        public string ElementId { get; set; }
        public MemberFilterSection FilterSection { get; set; }
        public MemberFilterValueType ValueType { get; set; }
        public string DependedElementId { get; set; }
    }
}
