/*
 * Pairs a text control's ID with a list of field attributes.
 */
using System.Collections.Generic;

namespace StructReport {
    public class TextControlAttribute {
        public string TextControlID { get; set; }
        public List<ApplicationFieldAttribute> AttributeList { get; set; }
    }
}
